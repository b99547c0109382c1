/*
 * Shows an NC file system as a TreeView and runs file operations on it from a right-click menu.
 * NcDataUpdate fetches the root directory from _server.FileManager and compares its ChangesCount
 * with _changes_counter. When it sees a change, it stores a sorted clone in _root_file_data.
 * GuiUpdate then syncs the tree to that clone through UpdateTree and the recursive UpdateNode,
 * tagging each node with its FileData. A click on a menu item looks up the current FileData for
 * the tagged entry and queues the chosen operation with BeginInvoke. The shared root and counters
 * are read and written between LockGui and UnlockGui.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EvvaVo;


namespace WinNcTestApp
{
	/// <summary>
	/// Control that allows to manipulate with NC file system
	/// </summary>
	public class NcFileTreeControl : AbstractNcBaseControl
	{
		/// <summary>
		/// Routes menu clicks. Each value is stored in a ToolStripItem.Tag, and CreateFile or
		/// CreateDir is also stored in the Tag of the temporary node that is being named. Nop tags
		/// the submenu header, and Name and Info tag disabled label rows.
		/// </summary>
		private enum MenuItemTypes
		{
			Nop = 0,
			Name,
			Info,
			Remove,
			CreateFile,
			CreateDir,
			CopyFileToPC,
			CopyDirToPC,
			CopyFileToNC,
			CopyDirToNC,
			CopyToClipboard,
			ResetUseCounter,
			Edit,
			ChangeType_RW,
			ChangeType_RO,
			ChangeType_WO,
			ChangeType_Protect,
			ChangeType_Unprotect,
			ChangeType_SetAccess,
			ChangeType_NoAccess
		}

		/// <summary>
		/// Set by treeView1_AfterSelect, and reset to null when there is no server, no file
		/// manager, or no tag on the node.
		/// </summary>
		protected EvvaVo.FileData selectedFileData;
		/// <summary>
		/// Sorted clone of the NC tree. NcDataUpdate replaces it as a whole under LockGui. A null
		/// value makes GuiUpdate empty the tree.
		/// </summary>
		protected EvvaVo.FileData _root_file_data;
		/// <summary>
		/// Last ChangesCount taken from the root. NcDataUpdate sets it one below the real count on
		/// first load so that the next call sees a mismatch.
		/// </summary>
		protected int _changes_counter;
		/// <summary>
		/// Set when a root first appears. GuiUpdate consumes it once to expand /NC and /NC/LAB.
		/// </summary>
		protected bool _b_first_load;
		/// <summary>
		/// Cleared when a change is detected. The next NcDataUpdate then flags _data_changed one
		/// more time and sets this field, so each detected change causes two refreshes.
		/// </summary>
		protected bool _b_last_change;

		/// <summary>
		/// _b_last_change is left at its default of false, so the first NcDataUpdate always flags
		/// _data_changed. The fields are reset before InitializeComponent wires up the event
		/// handlers.
		/// </summary>
		public NcFileTreeControl()
		{
			this._root_file_data = null;
			this.selectedFileData = null;
			this._changes_counter = 0;
			this._b_first_load = false;
			InitializeComponent();
		}

		public EvvaVo.FileData SelectedFileData
		{
			get { return this.selectedFileData; }
		}

		/// <summary>
		/// Shape of the single-argument operations that contextMenuStrip_ItemClicked queues on the
		/// UI thread with this.BeginInvoke.
		/// </summary>
		private delegate void DlgFileData(FileData fileData);
		
		protected virtual void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (_server == null) { this.selectedFileData = null; return; }
			if (_server.FileManager == null) { this.selectedFileData = null; return; }
			if (e.Node == null || e.Node.Tag == null) { this.selectedFileData = null; return; }
			// A node tagged with a MenuItemTypes value, such as a node still being named, gives
			// null here because of the as cast.
			this.selectedFileData = e.Node.Tag as EvvaVo.FileData;
		}

		protected virtual int GetImageIndexForFileData(FileData data, bool bExpanded)
		{
			// A null entry gets index 5, which the image list names File_NA_Used.
			if (data == null) return 5;

			return this.GetImageIndexForFileData(data.Type, bExpanded, data.IsInUse);
		}

		/// <summary>
		/// Checks the flags in a fixed order: Directory, then NoAccess, then Protected, then read
		/// and write together, read only, and write only. The first match wins, and the returned
		/// indices match the key names set in the image list. Protected shares indices 8 and 9 with
		/// read-only. For example, ReadAccess with no WriteAccess and in use gives 9, and an
		/// expanded directory in use gives 2. A type with neither access flag falls through to 4 or
		/// 5.
		/// </summary>
		protected virtual int GetImageIndexForFileData(FileTypes type, bool bExpanded, bool isInUse)
		{
			if (type.HasFlag(EvvaVo.FileTypes.Directory))
			{
				if (isInUse)
				{
					return bExpanded ? 2 : 3;
				}
				else
				{
					return bExpanded ? 0 : 1;
				}
			}
			else if (type.HasFlag(EvvaVo.FileTypes.NoAccess))
			{
				return isInUse ? 5 : 4;
			}
			else if (type.HasFlag(EvvaVo.FileTypes.Protected))
			{
				return isInUse ? 9 : 8;
			}
			else if ((type.HasFlag(EvvaVo.FileTypes.ReadAccess)) && (type.HasFlag(EvvaVo.FileTypes.WriteAccess)))
			{
				return isInUse ? 7 : 6;
			}
			else if ((type.HasFlag(EvvaVo.FileTypes.ReadAccess)) && (!type.HasFlag(EvvaVo.FileTypes.WriteAccess)))
			{
				return isInUse ? 9 : 8;
			}
			else if ((!type.HasFlag(EvvaVo.FileTypes.ReadAccess)) && (type.HasFlag(EvvaVo.FileTypes.WriteAccess)))
			{
				return isInUse ? 11 : 10;
			}
			return isInUse ? 5 : 4;
		}

		private TreeNode FindFile(FileData fd)
		{
			// Entries with no name never match, so null is returned at once.
			if ((fd == null) || String.IsNullOrEmpty(fd.FileName)) return null;

			int nCount = this.treeView1.Nodes.Count;
			TreeNode root = null;
			TreeNode found = null;
			// Searches the top-level nodes from last to first, depth first, and returns the first
			// node that matches.
			while (nCount > 0)
			{
				nCount--;
				root = this.treeView1.Nodes[nCount];
				if (root != null)
				{
					found = this.FindFile(fd, root);
					if (found != null) return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a FileData carrying only the Directory flag, so the search matches directory
		/// nodes only. The size and timestamps play no part in the match.
		/// </summary>
		protected virtual TreeNode FindDir(string filename)
		{
			DateTime dt = DateTime.Now;
			FileData fd = new FileData(filename, FileTypes.Directory, 0, dt, dt, dt, 0);
			return this.FindFile(fd);
		}

		/// <summary>
		/// Recursive search for a node whose tagged FileData has the same FileName and the same
		/// directory flag. A node whose Tag is not a FileData ends the search of that subtree. Any
		/// exception is swallowed and gives null.
		/// </summary>
		protected virtual TreeNode FindFile(FileData fd, TreeNode parentNode)
		{
			if ((fd == null) || (parentNode == null)) return null;

			FileData pfd = null;
			try
			{
				pfd = parentNode.Tag as FileData;
				if (pfd == null) return null;

				if (fd.FileName.CompareTo(pfd.FileName) == 0)
				{
					// The name alone is not enough: a file and a directory with the same name do
					// not match.
					if (((fd.IsDirectory) && (pfd.IsDirectory)) || ((!fd.IsDirectory) && (!pfd.IsDirectory)))
					{
						return parentNode;
					}
				}
				TreeNode found = null;
				int nCount = parentNode.Nodes.Count;
				// Children are visited from the last to the first.
				while (nCount > 0)
				{
					nCount--;
					found = this.FindFile(fd, parentNode.Nodes[nCount]);
					if (found != null) return found;
				}
			}
			catch
			{ }
			return null;
		}
		
		private void treeView1_MouseDown(object sender, MouseEventArgs e)
		{
			Point pt = e.Location;
			TreeNode tn = treeView1.GetNodeAt(pt);
			if (tn == null) return;

			FileData fd = tn.Tag as FileData;
			if (fd == null) return;

			// The node is selected before any action, so treeView1.SelectedNode is the clicked
			// node when a menu item later reads it.
			treeView1.SelectedNode = tn;

			switch (e.Button)
			{
				case MouseButtons.Left:
					// A left press immediately starts a copy drag carrying the FileData.
					// DoDragDrop does not return until the drag ends.
					treeView1.DoDragDrop(fd, DragDropEffects.Copy);
					break;
				case MouseButtons.Right:
					// The point is in tree coordinates but the menu is shown relative to this
					// control. The two agree because the tree is docked to Fill at (0, 0).
					ViewContextMenu(fd, pt);
					break;
				default: break;
			}
		}

		/// <summary>
		/// Any exception while building the menu is swallowed, for example when there is no server,
		/// and no menu appears.
		/// </summary>
		private void ViewContextMenu(EvvaVo.FileData fileData, Point pt)
		{
			try
			{
				this.InternalViewContextMenu(fileData, pt);
			}
			catch
			{ }
		}

		private void InternalViewContextMenu(FileData fileData, Point pt)
		{
			// The menu is rebuilt on every right click. The strip's Tag holds the clicked
			// FileData, which contextMenuStrip_ItemClicked and treeView1_AfterLabelEdit read back.
			this.contextMenuStrip.Items.Clear();
			this.contextMenuStrip.Tag = fileData;

			ToolStripItem mi = null;
			ToolStripMenuItem mn_type = null;
			ToolStripItem mn_type_item = null;
			string strInfo = "";

			#region name
			mi = this.contextMenuStrip.Items.Add(fileData.FileName);
			mi.Tag = MenuItemTypes.Name;
			mi.Enabled = false;
			#endregion
			#region info
			if (fileData.IsDirectory)
			{
				double dRoot = 0;
				double dFree = 0;
				// Asks the NC for the free space on the directory's file system and shows it
				// divided by 1024², so 5242880 shows as 5.000.
				_server.FileManager.GetNcFsInfo(fileData.FileName, out dRoot, out dFree);
				dFree = dFree / (1024.0 * 1024.0);
				strInfo = "папка, свободно " + dFree.ToString("F3") + " МБ, ";
			}
			else
			{
				strInfo = fileData.Size.ToString() + " Б, ";
			}
			// The last data change is shown in local time.
			DateTime dt = fileData.DtLastDataChange;
			dt = dt.ToLocalTime();
			strInfo += dt.ToString();

			// diag
			if (fileData.ChildCount > 0)
			{
				// Appends short diagnostic codes: the child count, the access code Na or Pr or
				// Ra/Wa, the use counter, and the write-lock client number when it is non-zero.
				// For example, an unused read-write file with no children ends in ", Ra, Wa,
				// Us=0".
				strInfo += ", Cld=" + fileData.ChildCount.ToString();
			}
			if (fileData.Type.HasFlag(EvvaVo.FileTypes.NoAccess))
			{
				strInfo += ", Na";
			}
			else if (fileData.Type.HasFlag(EvvaVo.FileTypes.Protected))
			{
				strInfo += ", Pr";
			}
			else
			{
				if (fileData.Type.HasFlag(EvvaVo.FileTypes.ReadAccess)) 
				{
					strInfo += ", Ra";
				}
				if (fileData.Type.HasFlag(EvvaVo.FileTypes.WriteAccess)) 
				{
					strInfo += ", Wa";
				}
			}
			strInfo += ", Us=" + fileData.UseCounter.ToString();
			if (fileData.WriteLockClNum != 0)
			{
				strInfo += ", WrL=" + fileData.WriteLockClNum.ToString();
			}
			// diag

			mi = this.contextMenuStrip.Items.Add(strInfo);
			mi.Tag = MenuItemTypes.Info;
			mi.Enabled = false;
			#endregion
			#region remove
			mi = this.contextMenuStrip.Items.Add("Удалить");
			mi.Tag = MenuItemTypes.Remove;
			// A directory can be removed only if it is not in use, does not contain in-use or
			// read-only files, and is not the cycles directory.
			if (fileData.IsDirectory)
			{
				if ((fileData.IsInUse) || (fileData.ContainsInUseFiles) || (fileData.ContainsReadOnlyFiles) || (fileData.IsCyclesDirectory))
				{
					mi.Enabled = false;
				}
				else
				{
					mi.Enabled = true;
				}
			}
			else
			{
				mi.Enabled = true;
				// A file needs WriteAccess without NoAccess, and must not be in use, to be
				// removed.
				if ((fileData.Type.HasFlag(EvvaVo.FileTypes.NoAccess)) || (!fileData.Type.HasFlag(EvvaVo.FileTypes.WriteAccess)))
				{
					mi.Enabled = false;
				}
				if (fileData.IsInUse) { mi.Enabled = false; }
			}
			#endregion
			
			if (fileData.IsDirectory)
			{
				#region create dir
				// The cycles directory offers no option to create a subdirectory. All the other
				// directory items are always enabled.
				if (!fileData.IsCyclesDirectory)
				{
					mi = this.contextMenuStrip.Items.Add("Создать директорию");
					mi.Tag = MenuItemTypes.CreateDir;
					mi.Enabled = true;
				}
				#endregion
				#region create file
				mi = this.contextMenuStrip.Items.Add("Создать файл");
				mi.Tag = MenuItemTypes.CreateFile;
				mi.Enabled = true;
				#endregion

				#region Copy file to NC ...
				mi = this.contextMenuStrip.Items.Add("Скопировать файл в СЧПУ ...");
				mi.Tag = MenuItemTypes.CopyFileToNC;
				mi.Enabled = true;
				#endregion
				#region Copy dir to NC ...
				mi = this.contextMenuStrip.Items.Add("Скопировать папку в СЧПУ ...");
				mi.Tag = MenuItemTypes.CopyDirToNC;
				mi.Enabled = true;
				#endregion
				#region Copy file to Pc ...
				mi = this.contextMenuStrip.Items.Add("Скопировать файл в PC ...");
				mi.Tag = MenuItemTypes.CopyFileToPC;
				mi.Enabled = true;
				#endregion
				#region Copy dir to Pc ...
				mi = this.contextMenuStrip.Items.Add("Скопировать папку в PC ...");
				mi.Tag = MenuItemTypes.CopyDirToPC;
				mi.Enabled = true;
				#endregion
			}
			else
			{
				#region Copy file to Pc ...
				mi = this.contextMenuStrip.Items.Add("Скопировать файл в PC ...");
				mi.Tag = MenuItemTypes.CopyFileToPC;
				mi.Enabled = true;
				// Copying a file to the PC needs ReadAccess and no NoAccess flag. The clipboard
				// item below uses the same rule.
				if ((fileData.Type.HasFlag(EvvaVo.FileTypes.NoAccess)) || (!fileData.Type.HasFlag(EvvaVo.FileTypes.ReadAccess)))
				{
					mi.Enabled = false; 
				}
				#endregion
				#region Copy file to Clipboard
				mi = this.contextMenuStrip.Items.Add("Скопировать файл в буфер обмена");
				mi.Tag = MenuItemTypes.CopyToClipboard;
				mi.Enabled = true;
				if ((fileData.Type.HasFlag(EvvaVo.FileTypes.NoAccess)) || (!fileData.Type.HasFlag(EvvaVo.FileTypes.ReadAccess)))
				{
					mi.Enabled = false;
				}
				#endregion
				#region reset use counter
				mi = this.contextMenuStrip.Items.Add("Освободить файл");
				mi.Tag = MenuItemTypes.ResetUseCounter;
				// Releasing the file is offered only while the file is in use.
				mi.Enabled = fileData.IsInUse;
				#endregion
				#region edit file
				mi = this.contextMenuStrip.Items.Add("Редактировать файл");
				mi.Tag = MenuItemTypes.Edit;
				mi.Enabled = true;
				// Editing needs both read and write access, no NoAccess flag, and the file not
				// being in use.
				if ((fileData.Type.HasFlag(EvvaVo.FileTypes.NoAccess)) || (!fileData.Type.HasFlag(EvvaVo.FileTypes.ReadAccess))
					|| (!fileData.Type.HasFlag(EvvaVo.FileTypes.WriteAccess)))
				{
					mi.Enabled = false;
				}
				if (fileData.IsInUse) { mi.Enabled = false; }
				#endregion
			}

			#region change type
			// A click on the header reaches contextMenuStrip_ItemClicked with the Nop tag, which
			// hits the default case and does nothing. Clicks inside the dropdown are forwarded
			// through mn_item_DropDownItemClicked.
			mn_type = new ToolStripMenuItem("Сменить тип");
			mn_type.Tag = MenuItemTypes.Nop;
			mn_type.Enabled = true;
			mn_type.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.mn_item_DropDownItemClicked);
			this.contextMenuStrip.Items.Add(mn_type);
			
			// An entry without a parent, the root, gets a disabled type submenu.
			if (fileData.ParentFileData == null)
			{
				mn_type.Enabled = false;
			}
			else
			{
				// Read-write is disabled when both flags are already set. Read-only is disabled
				// only for read-without-write, and write-only only for write-without-read. The
				// protect and access items switch their label and tag according to the current
				// flag.
				bool bIsFullAccess = (fileData.Type.HasFlag(EvvaVo.FileTypes.ReadAccess)) && (fileData.Type.HasFlag(EvvaVo.FileTypes.WriteAccess));
				// RW
				mn_type_item = mn_type.DropDownItems.Add("Чтение и запись");
				mn_type_item.Tag = MenuItemTypes.ChangeType_RW;
				mn_type_item.Enabled = !bIsFullAccess;
				// RO
				mn_type_item = mn_type.DropDownItems.Add("Только чтение");
				mn_type_item.Tag = MenuItemTypes.ChangeType_RO;
				mn_type_item.Enabled = (fileData.Type.HasFlag(EvvaVo.FileTypes.WriteAccess)) || (!fileData.Type.HasFlag(EvvaVo.FileTypes.ReadAccess));
				// WO
				mn_type_item = mn_type.DropDownItems.Add("Только запись");
				mn_type_item.Tag = MenuItemTypes.ChangeType_WO;
				mn_type_item.Enabled = (fileData.Type.HasFlag(EvvaVo.FileTypes.ReadAccess)) || (!fileData.Type.HasFlag(EvvaVo.FileTypes.WriteAccess));
				// Protect
				if (fileData.Type.HasFlag(EvvaVo.FileTypes.Protected))
				{
					mn_type_item = mn_type.DropDownItems.Add("Снять защиту");
					mn_type_item.Tag = MenuItemTypes.ChangeType_Unprotect;
				}
				else
				{
					mn_type_item = mn_type.DropDownItems.Add("Установить защиту");
					mn_type_item.Tag = MenuItemTypes.ChangeType_Protect;
				}
				mn_type_item.Enabled = true;
				// Access
				if (fileData.Type.HasFlag(EvvaVo.FileTypes.NoAccess))
				{
					mn_type_item = mn_type.DropDownItems.Add("Дать доступ");
					mn_type_item.Tag = MenuItemTypes.ChangeType_SetAccess;
				}
				else
				{
					mn_type_item = mn_type.DropDownItems.Add("Запретить доступ");
					mn_type_item.Tag = MenuItemTypes.ChangeType_NoAccess;
				}
				mn_type_item.Enabled = true;
			}
			#endregion

			contextMenuStrip.Show(this, pt, ToolStripDropDownDirection.Default);
		}

		private void mn_item_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Passes the submenu click on to the main handler, which reads e.ClickedItem.Tag.
			contextMenuStrip_ItemClicked(sender, e);
		}

		private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Runs only while a create is in progress, because contextMenuStrip_ItemClicked
			// subscribes it just before BeginEdit.
			if (e.Node == null || e.Node.Tag == null) return;

			MenuItemTypes mit = MenuItemTypes.Info;
			// The boxed enum is unboxed from the temporary node's Tag. Any other Tag throws, falls
			// back to Info, and leads to the default return below.
			try { mit = (MenuItemTypes)e.Node.Tag; }
			catch { mit = MenuItemTypes.Info; }
			ErrorCodes ec = ErrorCodes.NoError;

			// Unsubscribes the handler and turns label editing off first, so each create handles
			// exactly one edit.
			treeView1.AfterLabelEdit -= new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
			treeView1.LabelEdit = false;

			// The directory under which the new entry is created, taken from the FileData stored
			// when the menu opened.
			FileData fdParent = contextMenuStrip.Tag as FileData;

			string newName = e.Label;

			// The temporary node is always removed. The real entry comes from a later NcDataUpdate
			// and GuiUpdate cycle.
			e.Node.Remove();

			// A cancelled or unchanged edit gives a null or empty label, and then nothing is
			// created.
			if (String.IsNullOrEmpty(newName)) return;

			if ((_server == null) || (_server.FileManager == null) || (fdParent == null))
			{
				MessageBox.Show("Внутренняя ошибка при выполнении файловых операций", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// The directory's full name and the typed name are passed to the file manager as two
			// separate arguments.
			switch (mit)
			{
				case MenuItemTypes.CreateFile:
					ec = _server.FileManager.CreateNcFile(fdParent.FileName, newName);
					break;
				case MenuItemTypes.CreateDir:
					ec = _server.FileManager.CreateNcDirectory(fdParent.FileName, newName);
					break;
				default:
					return;
			}

			if (ec != ErrorCodes.NoError)
			{
				MessageBox.Show("СЧПУ не смогла создать новый файл или директорию", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
		}

		/// <summary>
		/// Handles every menu item, with sender being either the strip or the type submenu.
		/// </summary>
		private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			FileData fdParent = contextMenuStrip.Tag as EvvaVo.FileData;
			if ((_server == null) || (_server.FileManager == null) || (_root_file_data == null) || (fdParent == null)) return;
			this.LockGui();
			// Checked again inside the lock because NcDataUpdate may have replaced the root since
			// the check above.
			if (_root_file_data == null)
			{
				this.UnlockGui();
				return;
			}
			// The menu's FileData may belong to an older snapshot, so the entry is looked up again
			// by name and directory flag in the current root.
			FileData realFileDataInstance = _root_file_data.FindNcFile(fdParent.FileName, fdParent.IsDirectory);
			this.UnlockGui();
			if (realFileDataInstance == null) return;
			fdParent = realFileDataInstance;

			ToolStripItem item = e.ClickedItem;
			if (item == null) return;
			// Both create actions add their temporary node under the selected node, which
			// treeView1_MouseDown set.
			TreeNode selected = treeView1.SelectedNode;
			if (selected == null) return;
			MenuItemTypes mit = (MenuItemTypes)item.Tag;
			DlgFileData dlgFd;
			string strShortFileName;
			string strRelativePath;
			FileTypes ftOld = realFileDataInstance.Type;
			TreeNode newDirNode, newFileNode;
			// Operations that show dialogs are queued with this.BeginInvoke, so they run on the UI
			// thread after this click handler returns.
			switch (mit)
			{
				case MenuItemTypes.Remove:
					dlgFd = RemoveNcDirOrFile;
					this.BeginInvoke(dlgFd, new object[] { realFileDataInstance });
					return;
				case MenuItemTypes.CreateDir:
					// Adds an empty child, expands the parent, and starts editing its label. The
					// name is finished in treeView1_AfterLabelEdit.
					newDirNode = selected.Nodes.Add("");
					selected.Expand();
					newDirNode.ImageIndex = GetImageIndexForFileData(EvvaVo.FileTypes.Directory, false, false);
					newDirNode.Tag = MenuItemTypes.CreateDir;
					treeView1.LabelEdit = true;
					treeView1.AfterLabelEdit += new NodeLabelEditEventHandler(treeView1_AfterLabelEdit);
					newDirNode.BeginEdit();
					return;
				case MenuItemTypes.CreateFile:
					newFileNode = selected.Nodes.Add("");
					selected.Expand();
					newFileNode.Tag = MenuItemTypes.CreateFile;
					newFileNode.ImageIndex = GetImageIndexForFileData(EvvaVo.FileTypes.ReadAccess | EvvaVo.FileTypes.WriteAccess, false, false);
					treeView1.LabelEdit = true;
					treeView1.AfterLabelEdit += new NodeLabelEditEventHandler(treeView1_AfterLabelEdit);
					newFileNode.BeginEdit();
					return;
				case MenuItemTypes.CopyFileToPC:
					// Splits the NC path to get the short name used as the save dialog's default.
					// If the split fails, nothing happens.
					if (!TextUtilites.GetNcDirAndFileName(realFileDataInstance.FileName, out strRelativePath, out strShortFileName)) return;
					DlgCopyFileToPc dlgCopyToPc = new DlgCopyFileToPc(CopyFileToPc);
					this.BeginInvoke(dlgCopyToPc, new object[] { realFileDataInstance, strShortFileName });
					return;
				case MenuItemTypes.CopyDirToPC:
					dlgFd = CopyDirToPc;
					this.BeginInvoke(dlgFd, new object[] { realFileDataInstance });
					return;
				case MenuItemTypes.CopyFileToNC:
					DlgCopyFileToNc dlgCopyToNc = new DlgCopyFileToNc(CopyFileToNc);
					this.BeginInvoke(dlgCopyToNc, new object[] { realFileDataInstance, selected });
					return;
				case MenuItemTypes.CopyDirToNC:
					dlgFd = CopyDirToNc;
					this.BeginInvoke(dlgFd, new object[] { realFileDataInstance });
					return;
				case MenuItemTypes.CopyToClipboard:
					dlgFd = CopyFileToClipboard;
					this.BeginInvoke(dlgFd, new object[] { realFileDataInstance });
					return;
				case MenuItemTypes.ResetUseCounter:
					dlgFd = ResetUseCounter;
					this.BeginInvoke(dlgFd, new object[] { realFileDataInstance });
					return;
				case MenuItemTypes.Edit:
					dlgFd = EditFile;
					this.BeginInvoke(dlgFd, new object[] { realFileDataInstance });
					return;
				// The type actions build the new flags from the current type. For example,
				// ReadAccess|WriteAccess with read-only clears WriteAccess and sets ReadAccess,
				// which leaves ReadAccess.
				case MenuItemTypes.ChangeType_RW:
					ftOld |= EvvaVo.FileTypes.ReadAccess | EvvaVo.FileTypes.WriteAccess;
					break;
				case MenuItemTypes.ChangeType_RO: 
					ftOld = ftOld & ~EvvaVo.FileTypes.WriteAccess;
					ftOld |= EvvaVo.FileTypes.ReadAccess;
					break;
				case MenuItemTypes.ChangeType_WO: 
					ftOld = ftOld & ~EvvaVo.FileTypes.ReadAccess;
					ftOld |= EvvaVo.FileTypes.WriteAccess;
					break;
				case MenuItemTypes.ChangeType_Protect: 
					ftOld |= EvvaVo.FileTypes.Protected; 
					break;
				case MenuItemTypes.ChangeType_Unprotect:
					// XOR clears Protected, because this item is offered only when the flag is
					// set, and read-write access is then granted.
					ftOld = ftOld ^ EvvaVo.FileTypes.Protected;
					ftOld |= EvvaVo.FileTypes.ReadAccess | EvvaVo.FileTypes.WriteAccess;
					break;
				case MenuItemTypes.ChangeType_SetAccess:
					// Clears NoAccess with XOR in the same way and grants read-write.
					ftOld = ftOld ^ EvvaVo.FileTypes.NoAccess;
					ftOld |= EvvaVo.FileTypes.ReadAccess | EvvaVo.FileTypes.WriteAccess;
					break;
				case MenuItemTypes.ChangeType_NoAccess:
					ftOld |= EvvaVo.FileTypes.NoAccess;
					break;
				// These leave ftOld unchanged and still go on to the ChangeFileType call below.
				case MenuItemTypes.Name:
				case MenuItemTypes.Info:
					break;
				default: return;
			}
			DlgChangeFileType dlgt = new DlgChangeFileType(ChangeFileType);
			// Delegate BeginInvoke runs ChangeFileType on a thread-pool thread, not on the UI
			// thread.
			dlgt.BeginInvoke(realFileDataInstance, ftOld, null, null);
		}

		private delegate void DlgChangeFileType(FileData fileData, FileTypes new_type);
		protected virtual void ChangeFileType(FileData fileData, FileTypes new_type)
		{
			// Any missing argument or service ends the call silently. The result of
			// ChangeNcFileType is discarded.
			if ((fileData == null) || (String.IsNullOrEmpty(fileData.FileName)) || (_server == null) || (_server.NcFunctions == null)) return;
			
			_server.NcFunctions.ChangeNcFileType(fileData.FileName, new_type);
		}

		/// <summary>
		/// Shape of CopyFileToNc: the target directory, and the node to expand after a successful
		/// copy.
		/// </summary>
		private delegate void DlgCopyFileToNc(FileData fileData, TreeNode parentNode);
		/// <summary>
		/// Opens a non-modal editor owned by this control. Any exception while creating or showing
		/// it is swallowed.
		/// </summary>
		protected virtual void EditFile(FileData fileData)
		{
			if ((fileData == null) || (String.IsNullOrEmpty(fileData.FileName))) return;
			
			try
			{
				LabSimpleEditForm sef = new LabSimpleEditForm(_server, fileData.FileName);
				sef.Show(this);
			}
			catch
			{ }
		}

		/// <summary>
		/// Reads the use counter once and then calls DecrementUseCounter that many times. A counter
		/// of 3 gives three calls. The counts returned by each call are not checked.
		/// </summary>
		protected virtual void ResetUseCounter(FileData fileData)
		{
			if ((_server == null) || (_server.NcFunctions == null)) return;
			NcFileInfo ncFileInfo = null;
			if (_server.NcFunctions.GetFileInfo(fileData.FileName, out ncFileInfo) != ErrorCodes.NoError) return;
			int iCountBefore = ncFileInfo.UseCounter;
			int iCountAfter = 0;
			while (iCountBefore > 0)
			{
				iCountBefore--;
				_server.NcFunctions.DecrementUseCounter(fileData.FileName, out iCountAfter);
			}
		}

		protected virtual void CopyFileToClipboard(FileData fileData)
		{
			if ((fileData == null) || (string.IsNullOrEmpty(fileData.FileName))) return;
			string inner_file_data;
			byte[] inner_file_binary_data;
			System.Guid session_id = System.Guid.Empty;
			try
			{
				// The session spans only the read and is ended before the result is checked.
				session_id = _server.StartOfSession(SessionReasons.ReadFile);
				ErrorCodes result = _server.FileManager.ReadNcFile(fileData.FileName, out inner_file_data, out inner_file_binary_data, session_id, CancellationToken.None);
				_server.EndOfSession(session_id);
				if (result != ErrorCodes.NoError)
				{
					MessageBox.Show("Не удалось скопировать файл " + fileData.FileName, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				// Converting CRLF to LF first and then LF to CRLF unifies the line breaks without
				// doubling them. "a\r\nb\nc" becomes "a\r\nb\r\nc".
				inner_file_data = inner_file_data.Replace("\r\n", "\n");
				inner_file_data = inner_file_data.Replace("\n", "\r\n");
				Clipboard.SetText(inner_file_data);
			}
			catch
			{
				// Ends the session, which is Guid.Empty if it never started, and reports the
				// failure. Anything thrown here is swallowed.
				try
				{
					_server.EndOfSession(session_id);
					MessageBox.Show("Не удалось скопировать файл " + fileData.FileName, "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch
				{ }
			}
		}

		private delegate void DlgCopyFileToPc(FileData fileData, string filename);
		/// <summary>
		/// Asks for a PC target named after the short file name, confirms any overwrite, and copies
		/// within its own session.
		/// </summary>
		protected virtual void CopyFileToPc(EvvaVo.FileData fileData, string short_filename)
		{
			ErrorCodes result = ErrorCodes.NoError;
			System.Guid session_id = System.Guid.Empty;
			if ((fileData == null) || (string.IsNullOrEmpty(fileData.FileName))) return;
			try
			{
				using (SaveFileDialog sfd = new SaveFileDialog())
				{
					sfd.Filter = "Все файлы (*.*)|*.*";
					sfd.FilterIndex = 1;
					sfd.FileName = short_filename;
					if (sfd.ShowDialog(treeView1) != DialogResult.OK) return;
					
					bool bSaveFile = true;
					if (System.IO.File.Exists(sfd.FileName))
					{
						if (MessageBox.Show("Файл '" + sfd.FileName + "' существует!" + "\n" + "Перезаписать?", "",
							MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) bSaveFile = false;
					}
					
					// If the user declines to overwrite, result stays NoError, so no error box
					// appears.
					if (bSaveFile)
					{
						session_id = _server.StartOfSession(SessionReasons.CopyFileToPC);
						result = _server.FileManager.CopyNcFileToPc(fileData.FileName, sfd.FileName, session_id);
						_server.EndOfSession(session_id);
					}

					if (result != ErrorCodes.NoError)
					{
						MessageBox.Show("Не удалось скопировать файл " + fileData.FileName + " в PC", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			catch
			{
				try
				{
					_server.EndOfSession(session_id);
					MessageBox.Show("Не удалось скопировать файл " + fileData.FileName + " в PC", "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// A plain file is removed with one call. A directory is flattened into a list of entries,
		/// which are removed one by one with progress reporting, per-entry retries, and a single
		/// summary message.
		/// </summary>
		protected virtual void RemoveNcDirOrFile(FileData fileData)
		{
			if ((fileData == null) || (string.IsNullOrEmpty(fileData.FileName))) return;
			if (_server.FileManager == null) return;
			ErrorCodes result = ErrorCodes.NoError;
			System.Guid session_id = System.Guid.Empty;
			AbstractTypedList<FileDataEx> files_list = null;
			FileDataEx item = null;
			try
			{
				// An entry whose type carries Directory, even with access or protect flags, takes
				// the recursive path.
				if (!fileData.Type.HasFlag(FileTypes.Directory))
				{
					result = _server.FileManager.RemoveNcFile(fileData.FileName);
					if (result != ErrorCodes.NoError)
					{
						MessageBox.Show("СЧПУ не смогла удалить файл " + fileData.FileName, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return;
				}
				
				result = FileDataEx.GetFullNcFileDataList(fileData, "", out files_list);
				if ((result != ErrorCodes.NoError) || (files_list == null))
				{
					MessageBox.Show("Не удалось удалить папку " + fileData.FileName + " в СЧПУ", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				int commonItems = files_list.Count;
				// An empty list returns without any message.
				if (commonItems <= 0) return;
				// Entries are removed in the reverse of the FileExComparer order.
				files_list.Sort(new FileExComparer());
				// Progress is counted in entries, not bytes. With 4 entries, UpdateSessionState
				// receives (4, 1) up to (4, 4).
				uint commonBytes = (uint)(files_list.Count);
				uint allBytes = 0;
				int commonErrors = 0;

				session_id = _server.StartOfSession(SessionReasons.DeleteNcFiles);

				for (int i = files_list.Count - 1; i >= 0; i--)
				{
					// A dropped connection stops the loop and counts as one error.
					if (_server.ConnectState != ConnectStates.Connected)
					{
						commonErrors ++;
						break;
					}
					item = files_list[i];
					if (item.IsDirectory)
					{
						result = _server.FileManager.RemoveNcDirectory(item.NcPath);
					}
					else
					{
						result = _server.FileManager.RemoveNcFile(item.NcPath);
					}
					if (result != ErrorCodes.NoError) 
					{
						// может быть из-за кэша данных; возможно он еще не обновлен
						if (item.IsDirectory)
						{
							// If a first removal fails, an entry that no longer exists counts as
							// removed. An entry that still exists gets exactly one more attempt.
							if (!_server.NcFunctions.IsNcDirectoryExist(item.NcPath))
							{
								result = ErrorCodes.NoError;
							}
							else
							{
								result = _server.FileManager.RemoveNcDirectory(item.NcPath);
							}
						}
						else
						{
							if (!_server.NcFunctions.IsNcFileExist(item.NcPath))
							{
								result = ErrorCodes.NoError;
							}
							else
							{
								result = _server.FileManager.RemoveNcFile(item.NcPath);
							}
						}
					}
					allBytes++;
					_server.UpdateSessionState(session_id, commonBytes, allBytes);
					// DoEvents keeps the window responsive between removals, so other UI events
					// can run in the middle of this loop.
					System.Windows.Forms.Application.DoEvents();
					if (result != ErrorCodes.NoError) { commonErrors++; }
				}

				_server.EndOfSession(session_id);

				if (commonErrors > 0)
				{
					MessageBox.Show("При удалении папки " + fileData.FileName + " в СЧПУ были ошибки", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			catch
			{
				try
				{
					_server.EndOfSession(session_id);
					MessageBox.Show("Не удалось удалить папку " + fileData.FileName + " в СЧПУ", "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch
				{ }
				return;
			}
			
			// Reached only for directories, because the single-file path returns early.
			MessageBox.Show("Папка " + fileData.FileName + " успешно удалена из СЧПУ", "Конец", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Copies an NC directory tree into a new folder named after it inside a chosen PC folder.
		/// The walk follows the list order: directories are created and files are copied one at a
		/// time, and any failure marks the whole copy as failed.
		/// </summary>
		protected virtual void CopyDirToPc(EvvaVo.FileData fileData)
		{
			if ((fileData == null) || (string.IsNullOrEmpty(fileData.FileName))) return;
			ErrorCodes result = ErrorCodes.NoError;
			System.Guid session_id = System.Guid.Empty;
			AbstractTypedList<FileDataEx> files_list = null;
			if (_server.FileManager == null) return;
			DirectoryInfo di = null;

			if (!fileData.IsDirectory)
			{
				MessageBox.Show(fileData.FileName + " не папка", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				using (FolderBrowserDialog fbd = new FolderBrowserDialog())
				{
					#region find out default dir
					string strProgDir = "";
					// The browser starts in the directory returned by LabFileUtilities.GetProgDir,
					// or in the personal documents folder if that call fails.
					if (LabFileUtilities.GetProgDir(out strProgDir))
					{
						fbd.SelectedPath = strProgDir;
					}
					else
					{
						fbd.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					}
					#endregion

					if (fbd.ShowDialog(treeView1) != DialogResult.OK) return;

					string strNewPcDir = fbd.SelectedPath + "\\" + fileData.ShortFileName;

					// The list gives each entry both its NC path and its PC path under
					// strNewPcDir.
					result = FileDataEx.GetFullNcFileDataList(fileData, strNewPcDir, out files_list);
					if ((result != ErrorCodes.NoError)||(files_list == null))
					{
						MessageBox.Show("Не удалось скопировать папку " + fileData.FileName + " в PC", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					int fls = files_list.GetCount();
					if (fls <= 0)
					{
						MessageBox.Show("Нечего копировать", "Конец", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
					uint bcur = 0;
					session_id = _server.StartOfSession(SessionReasons.CopyFileToPC);

					foreach (FileDataEx d in files_list)
					{
						bcur++;
						if (d.IsDirectory)
						{
							try { di = System.IO.Directory.CreateDirectory(d.PcPath); }
							catch { di = null; }
							// A directory that cannot be created sets the error result but does
							// not stop the loop.
							if (di == null) result = ErrorCodes.GenericError;
						}
						else
						{
							bool bSaveFile = true;
							if (System.IO.File.Exists(d.PcPath))
							{
								// Each existing PC file is confirmed on its own. If the user
								// declines, that file is skipped without an error.
								if (MessageBox.Show("Файл '" + d.PcPath + "' существует!" + "\n" + "Перезаписать?", "",
									MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) bSaveFile = false;
							}

							if (bSaveFile)
							{
								// Each file copy passes Guid.Empty. The outer session only carries
								// progress. A failed copy keeps its error result, as a later copy
								// does not clear it.
								ErrorCodes copy_result = _server.FileManager.CopyNcFileToPc(d.NcPath, d.PcPath, System.Guid.Empty);
								if (copy_result != ErrorCodes.NoError) result = copy_result;
							}
						}
						_server.UpdateSessionState(session_id, (uint)fls, bcur);
						System.Windows.Forms.Application.DoEvents();
					}

					_server.EndOfSession(session_id);

					if (result != ErrorCodes.NoError)
					{
						MessageBox.Show("Не удалось скопировать папку " + fileData.FileName + " в PC", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}
			}
			catch
			{
				try
				{
					_server.EndOfSession(session_id);
					MessageBox.Show("Не удалось скопировать папку " + fileData.FileName + " в PC", "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch { }
				return;
			}

			MessageBox.Show("Папка " + fileData.FileName + " успешно скопирована в PC", "Конец", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Uploads one chosen PC file into the clicked NC directory under the same short name,
		/// asking first before it replaces an existing NC file.
		/// </summary>
		protected virtual void CopyFileToNc(FileData fileData, TreeNode parentNode)
		{
			if ((fileData == null) || (string.IsNullOrEmpty(fileData.FileName))) return;
			string strResultFileName, strShortFile;
			string strNcPath = "";
			string strPcPath;
			System.Guid session_id = System.Guid.Empty;
			AbstractFileManager fileman = _server.FileManager;
			if (fileman == null) return;
			try
			{
				using (OpenFileDialog ofd = new OpenFileDialog())
				{
					ofd.InitialDirectory = Application.StartupPath;
					ofd.Filter = "Все файлы (*.*)|*.*";
					ofd.FilterIndex = 1;
					if (ofd.ShowDialog(treeView1) != DialogResult.OK) return;
					// Only the short name from the split is used. It is joined with the
					// directory's NC path to form the target.
					if (!TextUtilites.GetPcDirAndFileName(ofd.FileName, out strResultFileName, out strShortFile)) return;
					if (!TextUtilites.GetFullNcFileName(fileData.FileName, strShortFile, out strNcPath)) return;
					
					if (fileman.IsNcFileExist(strNcPath))
					{
						if (MessageBox.Show("Заменить имеющийся файл " + strNcPath + " в СЧПУ ?", "Вопрос", 
							MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
					}

					strPcPath = ofd.FileName;

					session_id = _server.StartOfSession(SessionReasons.CopyFileToNC);
					Application.DoEvents();
					ErrorCodes result = fileman.CopyPcFileToNc(strPcPath, strNcPath, session_id);
					_server.EndOfSession(session_id);
					if (result != ErrorCodes.NoError)
					{
						MessageBox.Show("Не удалось скопировать файл " + strPcPath + " в СЧПУ", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					// After a successful upload the parent node is expanded. The new child node
					// appears after the next tree refresh.
					if (parentNode != null) parentNode.Expand();
				}

				MessageBox.Show("Файл " + strPcPath + " успешно скопирован в СЧПУ", "Конец", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch
			{
				try
				{
					_server.EndOfSession(session_id);
					MessageBox.Show("Не удалось скопировать файл в СЧПУ", "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch { }
			}
		}

		/// <summary>
		/// Uploads a chosen PC folder's contents into an NC directory. Three checks run before
		/// anything is written, and during the copy errors are counted and the loop keeps going.
		/// </summary>
		private void CopyDirToNc(FileData parentFileData)
		{
			if ((parentFileData == null) || (string.IsNullOrEmpty(parentFileData.FileName))) return;
			ErrorCodes result = ErrorCodes.NoError;
			System.Guid session_id = System.Guid.Empty;
			AbstractTypedList<FileDataEx> files_list = null;
			if (_server.FileManager == null) return;
			string strPcDirName = "";
			NcFileInfo ncFileInfo = null;
			int iErrorCounter = 0;

			try
			{
				using (FolderBrowserDialog fbd = new FolderBrowserDialog())
				{
					fbd.SelectedPath = Application.StartupPath;
					if (fbd.ShowDialog(treeView1) != DialogResult.OK) return;
					strPcDirName = fbd.SelectedPath;

					result = FileDataEx.GetFullPcFileDataList(parentFileData, strPcDirName, out files_list);
					if ((result != ErrorCodes.NoError) || (files_list == null))
					{
						MessageBox.Show("Не удалось скопировать папку " + strPcDirName + " в СЧПУ (не был получен список копируемых файлов)", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					int fls = files_list.GetCount();
					if (fls <= 0)
					{
						MessageBox.Show("Нечего копировать", "Конец", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
					uint bcur = 0;
					double dAvail = 0;
					double dBytes = 0;
					int iMaxPathLen = 0;
					double dPcTotalSize = 0;
					FileInfo fi = null;
					#region check file count
					// The file-count limit comes from PcNcConstants.MaxFileCount_C.
					if (fls > PcNcConstants.MaxFileCount_C)
					{
						MessageBox.Show("Слишком большое количество файлов, точно не влезет (исходная папка " + strPcDirName +
							", конечная папка " + parentFileData.FileName +
							", копирование невозможно", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					#endregion
					#region check total byte size and max path length
					// Measures the longest PC path and sums the sizes of the files only. Two files
					// of 300 and 700 bytes give 1000.
					foreach (FileDataEx d in files_list)
					{
						if (iMaxPathLen < d.PcPath.Length) iMaxPathLen = d.PcPath.Length;
						if (!d.IsDirectory)
						{
							fi = new FileInfo(d.PcPath);
							dPcTotalSize += fi.Length;
						}
					}
					// The path-length limit is applied to the PC paths, not the NC paths. A length
					// of 256 or more is rejected.
					if (iMaxPathLen >= 256)
					{
						MessageBox.Show("Слишком длинные полные имена файлов (исходная папка " + strPcDirName +
							", конечная папка " + parentFileData.FileName +
							", копирование невозможно", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					result = _server.NcFunctions.GetRootNcFsInfo(out dBytes, out dAvail);
					// The space check is skipped when the root info query fails. A total equal to
					// the free space is refused, so 1000 bytes against 1000 free is rejected.
					if ((result == ErrorCodes.NoError) && (dPcTotalSize >= dAvail))
					{
						MessageBox.Show("Слишком большой общий размер файлов (исходная папка " + strPcDirName +
							", конечная папка " + parentFileData.FileName +
							", копирование невозможно", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					#endregion

					session_id = _server.StartOfSession(SessionReasons.CopyFileToNC);
					#region cycle
					foreach (FileDataEx d in files_list)
					{
						bcur++;
						if (d.IsDirectory)
						{
							result = _server.NcFunctions.GetDirInfo(d.NcPath, out ncFileInfo);
							// A directory is created only if the info query fails or its type does
							// not carry Directory.
							if ((result != ErrorCodes.NoError) || (!ncFileInfo.Type.HasFlag(FileTypes.Directory)))
							{
								result = _server.NcFunctions.CreateDirectory(d.NcPath);
								if (result != ErrorCodes.NoError) iErrorCounter++;
							}
						}
						else
						{
							result = _server.NcFunctions.GetFileInfo(d.NcPath, out ncFileInfo);
							// An existing NC file is deleted before the copy. If the delete fails,
							// one error is counted and the copy is skipped.
							if (result == ErrorCodes.NoError)
							{
								result = _server.NcFunctions.DeleteFile(d.NcPath);
								if (result != ErrorCodes.NoError) iErrorCounter++;
							}
							else result = ErrorCodes.NoError;
							if (result == ErrorCodes.NoError)
							{
								result = _server.FileManager.CopyPcFileToNc(d.PcPath, d.NcPath, System.Guid.Empty);
								if (result != ErrorCodes.NoError) iErrorCounter++;
							}
						}
						// Progress is reported per entry against the total count, as in the other
						// bulk operations.
						_server.UpdateSessionState(session_id, (uint)fls, bcur);
						System.Windows.Forms.Application.DoEvents();
					}
					#endregion

					_server.EndOfSession(session_id);

					if (iErrorCounter > 0)
					{
						MessageBox.Show("При копировании папки " + strPcDirName + " в СЧПУ были ошибки", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}
			}
			catch
			{
				try
				{
					_server.EndOfSession(session_id);
					MessageBox.Show("Не удалось скопировать папку " + strPcDirName + " в СЧПУ", "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch { return; }
				return;
			}

			MessageBox.Show("Папка " + strPcDirName + " успешно скопирована в СЧПУ", "Конец", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		#region update
		/// <summary>
		/// Актуализация данных о файловой системе СЧПУ
		/// </summary>
		public override void NcDataUpdate()
		{
			// The counter logic runs in three steps under the lock. For example, with the root
			// appearing at ChangesCount 7, the first call leaves the counter at 6, the second call
			// raises it to 7, and the third call flags one last change through _b_last_change.
			// From the fourth call on, nothing is flagged until the count moves again.
			FileData new_root = this._root_file_data;
			if ((_server == null)||(_server.ConnectState != ConnectStates.Connected)||(_server.FileManager == null)) 
			{
				// With no server, no connection, or no file manager, no new root is read, and only
				// the _b_last_change step can flag a change.
				new_root = null; 
			}
			else
			{
				if (_server.FileManager.GetNcRootDirectory(out new_root) != ErrorCodes.NoError) new_root = null;
			}

			LockGui();
			if (!_b_last_change) 
			{
				_data_changed = true;
				_b_last_change = true;
			}
			if ((new_root != null) && (_changes_counter != new_root.ChangesCount)) 
			{
				_changes_counter = new_root.ChangesCount;
				_data_changed = true;
				_b_last_change = false;
			}
			if ((this._root_file_data == null) && (new_root != null))
			{
				_changes_counter = new_root.ChangesCount - 1;
				_b_first_load = true;
				_data_changed = true;
				_b_last_change = false;
			}
			UnlockGui();

			// A fresh clone is taken whenever a change is flagged and the file manager exists,
			// even while disconnected. The sort runs on this private clone before it is published
			// under the lock.
			if (_data_changed && (_server != null) && (this._server.FileManager != null))
			{
				new_root = this._server.FileManager.CloneNcFileSystemData();
				if (new_root != null) new_root.Sort();
				LockGui();
				this._root_file_data = new_root;
				UnlockGui();
			}
		}

		/// <summary>
		/// Актуализация графического интерфейса
		/// </summary>
		public override void GuiUpdate()
		{
			this.LockGui();
			// _data_changed is cleared here, so NcDataUpdate keeps taking new clones until the GUI
			// has consumed the last change.
			this._data_changed = false;
			if (this._root_file_data == null)
			{
				this.treeView1.BeginUpdate();
				this.treeView1.Nodes.Clear();
				this.treeView1.EndUpdate();
				this.UnlockGui();
				return;
			}

			// Exceptions from the tree sync are logged and not thrown, and the lock is still
			// released below.
			try { UpdateTree(); }
			catch(Exception exc) { Logger.LogException(exc); }

			if (_b_first_load)
			{
				_b_first_load = false;
				// Runs once after the first load. It expands /NC and fully expands /NC/LAB if they
				// exist.
				TreeNode nc_node = this.FindDir("/NC");
				if (nc_node != null) nc_node.Expand();
				TreeNode nc_node_lab = this.FindDir("/NC/LAB");
				if (nc_node_lab != null) nc_node_lab.ExpandAll();
			}
			this.UnlockGui();
		}

		protected virtual void UpdateTree()
		{
			if (this._root_file_data == null)
			{
				if (treeView1.Nodes.Count > 0)
				{
					this.treeView1.BeginUpdate();
					treeView1.Nodes.Clear();
					this.treeView1.EndUpdate();
				}
				return;
			}
			
			TreeNode root = null;
			// A single top-level node is created on the first fill and reused afterwards. Its Tag
			// keeps the FileData it was created with.
			if (treeView1.Nodes.Count <= 0)
			{
				root = treeView1.Nodes.Add(this._root_file_data.ShortFileName);
				root.Tag = this._root_file_data;
			}
			else
			{
				root = this.treeView1.Nodes[0];
			}

			// The whole recursive sync runs inside one BeginUpdate/EndUpdate pair, so the tree
			// redraws once.
			this.treeView1.BeginUpdate();
			UpdateNode(root, this._root_file_data);
			this.treeView1.EndUpdate();
		}

		protected virtual bool ContainsChildNode(TreeNode node, EvvaVo.FileData fileData)
		{
			// Checks for a child node with the same name and directory flag. Children tagged with
			// anything other than a FileData are ignored.
			if ((node == null)||(node.Nodes.Count <= 0)||(fileData == null)) return false;

			EvvaVo.FileData item;
			foreach (TreeNode tn in node.Nodes)
			{
				item = tn.Tag as EvvaVo.FileData;
				if ((item != null)&&(fileData.IsDirectory == item.IsDirectory)&&(fileData.FileName == item.FileName))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Syncs one node with its FileData: it sets both icons, removes children that are no
		/// longer listed, inserts missing children in list order, and recurses. Existing child
		/// nodes keep their original Tag.
		/// </summary>
		protected virtual void UpdateNode(TreeNode node, EvvaVo.FileData data)
		{
			if (node == null) return;
			if (data == null)
			{
				node.Remove();
				return;
			}
			// The icon depends on whether the node is expanded, so directories switch between
			// their open and closed images.
			int iNewImageIdx = GetImageIndexForFileData(data, node.IsExpanded);
			if (node.ImageIndex != iNewImageIdx) node.ImageIndex = iNewImageIdx;
			iNewImageIdx = GetImageIndexForFileData(data, node.IsExpanded);
			if (node.SelectedImageIndex != iNewImageIdx) node.SelectedImageIndex = iNewImageIdx;

			int i = 0;
			if ((data.ChildFileDataList == null) || (data.ChildFileDataList.Count <= 0))
			{
				// An entry with no children leaves the node with no child nodes.
				if (node.Nodes.Count > 0) node.Nodes.Clear();
				return;
			}
			i = (node.Nodes.Count)-1;
			// Runs backwards so removals do not shift the nodes still to be checked. Contains
			// relies on the list's equality for FileData.
			for (; i >= 0; i--)
			{
				if ((data.ChildFileDataList == null) || (!data.ChildFileDataList.Contains(node.Nodes[i].Tag as EvvaVo.FileData))) node.Nodes[i].Remove();
			}

			if ((data.ChildFileDataList == null) || (data.ChildFileDataList.Count <= 0)) return;
			i = 0;
			// For children [a, b, c] and nodes [a, c], b is inserted at index 1. Otherwise the
			// node at the same index i is taken, not the node that ContainsChildNode matched.
			for (; i < data.ChildFileDataList.Count; i++)
			{
				TreeNode child;
				EvvaVo.FileData fd_child = data.ChildFileDataList[i];
				if (!ContainsChildNode(node, fd_child))
				{
					child = node.Nodes.Insert(i, fd_child.ShortFileName);
					child.Tag = fd_child;
				}
				else
				{
					child = node.Nodes[i];
				}
				UpdateNode(child, fd_child);
			}
		}
		#endregion

		#region IDispose interface implementation
		protected override void Dispose(bool disposing)
		{
			// components owns the image list and the context menu. The tree itself is disposed
			// through the base class as a child control.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Created in InitializeComponent, which also wires AfterSelect, MouseDown and the strip's
		/// ItemClicked event.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NcFileTreeControl));
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.BackColor = SystemColors.Control;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.HideSelection = false;
			this.treeView1.ImageIndex = 0;
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.Indent = 16;
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.Name = "treeView1";
			this.treeView1.SelectedImageIndex = 0;
			this.treeView1.Size = new System.Drawing.Size(194, 153);
			this.treeView1.TabIndex = 0;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "Dir_RW_opened.ico");
			this.imageList1.Images.SetKeyName(1, "Dir_RW_closed.ico");
			this.imageList1.Images.SetKeyName(2, "Dir_Used_opened.ico");
			this.imageList1.Images.SetKeyName(3, "Dir_Used_closed.ico");
			this.imageList1.Images.SetKeyName(4, "File_NA.ico");
			this.imageList1.Images.SetKeyName(5, "File_NA_Used.ico");
			this.imageList1.Images.SetKeyName(6, "File_RW.ico");
			this.imageList1.Images.SetKeyName(7, "File_RW_Used.ico");
			this.imageList1.Images.SetKeyName(8, "File_R.ico");
			this.imageList1.Images.SetKeyName(9, "File_R_Used.ico");
			this.imageList1.Images.SetKeyName(10, "File_W.ico");
			this.imageList1.Images.SetKeyName(11, "File_W_Used.ico");
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(61, 4);
			this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
			// 
			// NcFileTreeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView1);
			this.Name = "NcFileTreeControl";
			this.Size = new System.Drawing.Size(194, 153);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
