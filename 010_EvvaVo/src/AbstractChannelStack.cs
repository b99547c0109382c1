/*
 * Mirrors a channel's program call stack as the server's controller functions report it. Each
 * level pairs a position in a program file with a program object, whose parent is the program one
 * level lower. AbstractChannelStack learns of position changes in two ways: from the channel's
 * file-position event, subscribed in Init, or by polling in Update. It reconciles its level list
 * against the controller's stack depth and per-level file data, and rebuilds the list from scratch
 * in several failure or mismatch cases. Program files are taken from and returned to the server's
 * file manager as levels are added and removed. Level additions, removals and position moves are
 * announced through ChangeChannelStack.
 */
using System;
using System.Collections;

using EvvaVo;

namespace EvvaVo
{
	/// <summary>
	/// Summary description for AbstractChannelStackLevel.
	/// </summary>
	public class AbstractChannelStackLevel
	{
		#region Members
		internal AbstractChannelStack stack;
		internal AbstractProgram  program;
		/// <summary>
		/// Position inside the program file as reported by the controller; -1 until set, and
		/// translated to a line only on request through the file's line list.
		/// </summary>
		internal int filepos = -1;
		/// <summary>
		/// Zero-based depth: 0 is the main program, and each higher value is one subprogram call
		/// deeper.
		/// </summary>
		internal int level = -1;
		#endregion
		#region Constructor and Init
		public AbstractChannelStackLevel( AbstractChannelStack stack, AbstractProgram program, int filepos, int level )
		{
			this.stack = stack;
			this.program = program;
			this.filepos = filepos;
			this.level = level;
		}

		internal void DestroyData()
		{
		}
		#endregion


		#region Properties

		public AbstractChannelStack Stack
		{
			get 
			{
				return stack;
			}
		}
		
		public AbstractProgram Program
		{
			get 
			{
				return program;
			}
		}
		public int Filepos
		{
			get 
			{
				return filepos;
			}
		}
		public int Level
		{
			get 
			{
				return level;
			}
		}
        /// <summary>
        /// Filename, Content and LinesList fall back to an empty string or null when no program or
        /// file is attached, so callers must still handle a null LinesList.
        /// </summary>
        public string Filename
        {
            get
            {
                if (program == null || program.ProgramFile == null)
                    return "";
                return program.ProgramFile.NcFileName;
            }
        }
        public string Content
        {
            get
            {
                if (program == null || program.ProgramFile == null)
                    return "";
                return program.ProgramFile.Content;
            }
        }
        public FileLinesList LinesList
        {
            get
            {
                if (program == null || program.ProgramFile == null)
                    return null;
                return program.ProgramFile.LinesList;
            }
        }

        /// <summary>
        /// Maps filepos to a line through the file's line list; returns 0 both for the first line
        /// and when no line list exists, so 0 alone does not prove a file is loaded.
        /// </summary>
        public int GetCurLineIndex()
        {
            if (program == null || program.ProgramFile == null || program.ProgramFile.LinesList == null)
                return 0;
            return program.ProgramFile.LinesList.GetLineIndexForPosition(filepos);
        }
        /// <summary>
        /// index is reset to 0 before the checks so it is assigned on every path; a null result
        /// means no line data is available.
        /// </summary>
        public FileLineData GetCurLineData(out int index)
        {
            index = 0;
            if (program == null || program.ProgramFile == null || program.ProgramFile.LinesList == null)
                return null;
            return program.ProgramFile.LinesList.GetLineDataForPosition(filepos, out index);
        }
        public FileLineData GetCurLineData()
        {
            int index = 0;
            return GetCurLineData(out index);
        }
        /// <summary>
        /// Returns the text of the current line, or an empty string when no line data exists.
        /// </summary>
        public string GetCurLine()
        {
            FileLineData lineData = GetCurLineData();
            if (lineData == null)
                return "";
            return lineData.Line;
        }
        #endregion

    }
    /// <summary>
    /// Index in this list equals stack depth, because the stack appends levels bottom-up and
    /// removes them from the top.
    /// </summary>
    public class AbstractChannelStackLevelList : AbstractTypedList<AbstractChannelStackLevel>
    {
        public AbstractChannelStackLevelList()
        {
        }
        #region Virtual Methods
        public virtual ErrorCodes Init()
        {
            return ErrorCodes.NoError;
        }
        public virtual void Destroy()
        {
        }
        #endregion
        /// <summary>
        /// Bounds-checks before GetAt and treats a non-zero GetAt result as a miss; for example
        /// with 3 levels, GetLevel(3) and GetLevel(-1) both return null.
        /// </summary>
        public AbstractChannelStackLevel GetLevel(int level)
        {
            AbstractChannelStackLevel res = null;
            if (level < 0 || level >= GetCount())
                return null;
            if (GetAt(level, ref res) != 0)
                return null;
            return res;
        }
    }
    
    public class AbstractChannelStack
	{
		#region Events
		/// <summary>
		/// Raised for LevelAdd, PosChange, LevelPreRelease and LevelRelease; handlers run
		/// synchronously inside the update that raised them.
		/// </summary>
		public event OnChangeChannelStack	ChangeChannelStack;
		#endregion

		#region Members
		protected AbstractServer server;
		protected AbstractChannel channel;

		protected AbstractProgramList programList;
		/// <summary>
		/// Subprogram version the current level list was built against; a report with a different
		/// version triggers a level-by-level reconcile instead of a single position move.
		/// </summary>
		protected int cur_subprog_version;
        protected AbstractChannelStackLevelList stackLevelList;
		#endregion
		#region Constructor and Init
		public AbstractChannelStack(AbstractServer server, AbstractChannel channel)
		{
			this.server = server;
			this.channel = channel;
		}
		/// <summary>
		/// Fails before creating anything if the server, its file manager, the channel or its file
		/// position is missing; the subscription comes last, so the handler only runs once both
		/// lists exist.
		/// </summary>
		public virtual ErrorCodes Init()
		{
			if (server == null || server.FileManager == null || channel == null || channel.FilePosition == null)
				return ErrorCodes.GenericError;
			
			programList = new AbstractProgramList();
			if (programList == null)
				return ErrorCodes.GenericError;
			
			stackLevelList = new AbstractChannelStackLevelList();
			if (stackLevelList == null)
				return ErrorCodes.GenericError;
			
			channel.FilePosition.ChangeChannelFilePosition += new OnChangeChannelFilePosition(FilePosition_ChangeChannelFilePosition);
			
			return ErrorCodes.NoError;
		}
		/// <summary>
		/// Polls the controller for the channel's position and feeds it through the same handler as
		/// the channel event, so polling and events share one reconcile path; a non-zero
		/// GetFilePosition result leaves the stack unchanged and exceptions are only logged.
		/// </summary>
		public virtual void Update()
		{
			string fileName = "";
			int line = -1;
			int pos = -1;
            int level = -1;
            int subprog_version = -1;
			
			try 
			{
				if (server.NcFunctions != null)
				{
					if (server.NcFunctions.GetFilePosition(channel.Number, out fileName, out subprog_version, out level, out line, out pos) == 0)
					{
						ChangeChannelFilePosEventArgs args = new ChangeChannelFilePosEventArgs(channel.Number, fileName, subprog_version, level, line, pos);
						FilePosition_ChangeChannelFilePosition(this, args);
					}
				}
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
			}
		}
		
		/// <summary>
		/// An empty file name empties the stack, and an empty list is filled from scratch. With the
		/// same subprogram version only the reported level moves, unless that level is missing or
		/// holds another file, which forces a rebuild. A new version is reconciled level by level.
		/// </summary>
		private void FilePosition_ChangeChannelFilePosition(object sender, ChangeChannelFilePosEventArgs args)
		{
            int num = 0;
            AbstractChannelStackLevel level = null;
            AbstractChannelStackLevel lower_level = null;
            AbstractProgram parent_program = null;
			string file;
			int filepos;
            int i = 0;

            if (channel == null || args.chanNum != channel.Number)
				return;
			
			// если нет файла, то стек пуст
			if (args.filename == null || args.filename.Length <= 0)
			{
				ReleaseStack();
				return;
			}
			
			// если стек отсутствует заполнить его с нуля
            if (stackLevelList.GetCount() <= 0)
			{
                if (FillStack(args.subprog_version) != ErrorCodes.NoError)
					ReleaseStack();
				return;
			}
			
            if (args.subprog_version == cur_subprog_version)
			{
                level = stackLevelList.GetLevel(args.level);
                // String.Compare is case-sensitive here, so a name differing only in letter case
                // counts as another file and forces a rebuild.
                if (level == null || (String.Compare(level.Filename, args.filename) != 0))
				{
					ReleaseStack();
					if (FillStack(args.subprog_version) != ErrorCodes.NoError)
						ReleaseStack();
					return;
				}
				ChangeFilePosition(level, args.filepos);
			}
			else
			{
				if (server.NcFunctions == null || server.NcFunctions.GetStackDeep(channel.Number, out num) != 0)
				{
					ReleaseStack();
					if (FillStack(args.subprog_version) != ErrorCodes.NoError)
						ReleaseStack();
					return;
				}

                
                // Trims levels deeper than the controller's stack, top first; for example with 4
                // local levels and a depth of 2, indices 3 and 2 are removed.
                if (num < stackLevelList.GetCount())
				{
                    for (i = stackLevelList.GetCount() - 1; i >= num; i--)
					{
						RemoveLevel(i);
					}
				}

                // Any level whose file no longer matches the controller's file at that index is
                // removed together with the levels above it. If a stack query fails here, the
                // method returns early and cur_subprog_version keeps its old value, so the next
                // change is reconciled again.
                i = stackLevelList.GetCount() - 1;
                while (i >= 0)
                {
                    if (server.NcFunctions.GetStackData(channel.Number, i, out file, out filepos) != 0)
                        return;
                    
                    level = stackLevelList.GetLevel(i);
                    // Example: with levels 0 to 2 and a mismatch at index 1, levels 2 and 1 are
                    // removed and the walk continues at index 0.
                    if (level == null || String.Compare(file, level.Filename) != 0)
                    {
                        for (int j = stackLevelList.GetCount() - 1; j >= i; j--)
                            RemoveLevel(j);
                    }
                    i--;
                }
                
                
                // Walks the controller stack from the bottom so each missing level is added after
                // its caller; surviving levels only get their position refreshed when it moved.
                for (i = 0; i < num; i++)
				{
					if (server.NcFunctions.GetStackData(channel.Number, i, out file, out filepos) != 0)
					{
						ReleaseStack();
						if (FillStack(args.subprog_version) != ErrorCodes.NoError)
							ReleaseStack();
						return;
					}
					
                    level = stackLevelList.GetLevel(i);
                    if (level == null)
                    {
                        if (lower_level == null)
                            parent_program = null;
                        else
                            parent_program = lower_level.Program;
						// For a new level, the added level becomes lower_level, so the next
						// added level gets its program as parent.
						parent_program = AddLevel(file, filepos, i, parent_program);
						level = stackLevelList.GetLevel(i);
                    }
					else
					{
						if (level.Filepos != filepos)
						{
                            level.filepos = filepos;
							ChangeFilePosition(level, filepos);
						}
					}
					
					lower_level = level;
                }
				// Recorded only here on the incremental path; the rebuild paths set the version
				// inside FillStack.
				cur_subprog_version = args.subprog_version;
			}
		}
		/// <summary>
		/// Unsubscribes before releasing levels so later channel reports no longer reach the
		/// handler; once the lists are dropped, Deep returns 0.
		/// </summary>
		public virtual void Destroy()
		{
			if (channel != null)
			{
				channel.FilePosition.ChangeChannelFilePosition -= new OnChangeChannelFilePosition(FilePosition_ChangeChannelFilePosition);
			}
			
			ReleaseStack();

			if (programList != null)
			{
				programList.DestroyData();
				programList = null;
			}
            if (stackLevelList != null)
			{
                stackLevelList.DestroyData();
                stackLevelList = null;
			}
		}
		
		#endregion
		#region Stack Manipulation
		/// <summary>
		/// Removes levels from the top down, so level 0 goes last and its removal releases whatever
		/// programs remain in the program list.
		/// </summary>
		protected virtual void ReleaseStack()
		{
			if (programList == null)
				return;
			
            int count = stackLevelList.GetCount();
			int index;
			
			index = count - 1;
			while (index >= 0)
			{
				RemoveLevel(index);
				index--;
			}
		}
		/// <summary>
		/// Returns each program's file to the file manager and destroys the program, newest first,
		/// then empties the list; RemoveLevel calls this when the main program level goes away.
		/// </summary>
		protected virtual void ReleasePrograms()
		{
			int index;
			int count = programList.GetCount();
			AbstractProgram loadProgram = null;
			
			index = count - 1;
			while (index >= 0)
			{
				if (programList.GetAt(index, ref loadProgram) == 0 && loadProgram != null)
				{
					server.FileManager.RemoveProgramFile(loadProgram.ProgramFile);
					loadProgram.DestroyData();
					loadProgram = null;
				}
				index--;
			}
			
			programList.Clear();
		}
		
		/// <summary>
		/// Builds the level list bottom-up from the controller stack, chaining each new program to
		/// the previous one as parent. The version is recorded before any query. A failure part way
		/// returns GenericError with the levels added so far still in place, which is why callers
		/// follow a failed fill with ReleaseStack.
		/// </summary>
		protected virtual ErrorCodes FillStack(int subprog_version)
		{
			if (server == null || server.FileManager == null)
				return ErrorCodes.GenericError;

			int index;
            cur_subprog_version = subprog_version;

            int num = 0;
			if (server.NcFunctions == null)
				return ErrorCodes.GenericError;
			
			if (server.NcFunctions.GetStackDeep(channel.Number, out num) != 0)
				return ErrorCodes.GenericError;
			
			
			string file;
			int filepos;
            AbstractProgram parent_program = null;
			
			// от начала к концу
            for (index = 0; index < num; index++)
			{
				if (server.NcFunctions.GetStackData(channel.Number, index, out file, out filepos) != 0)
					return ErrorCodes.GenericError;
				
				parent_program = AddLevel(file, filepos, index, parent_program);
				if (parent_program == null)
					return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		
		/// <summary>
		/// Creates the program and level for one depth and returns the program, so the caller can
		/// pass it as parent of the next level; null signals failure.
		/// </summary>
		protected virtual AbstractProgram AddLevel(string filename, int filepos, int level, AbstractProgram parent_program)
		{
			if (stackLevelList == null)
				return null;
			
			// AddProgramFile gives the loaded file when there is one and takes a link on it either
			// way, so releasing this level's program leaves the file to its other users.
			AbstractProgramFile programFile;
			if (server.FileManager.AddProgramFile(filename, out programFile) != ErrorCodes.NoError || programFile == null)
				return null;
			// The FileLoaded handler stays attached only while the file is still loading, so a
			// later load can refresh the top level; for an already loaded file it is removed at
			// once.
			programFile.FileLoaded += new EventHandler<EventArgs>(programFile_FileLoaded);
            if (programFile.IsLoaded)
                programFile.FileLoaded -= new EventHandler<EventArgs>(programFile_FileLoaded);
            

            AbstractProgram program = new AbstractProgram(server, channel, programFile, level, parent_program);
			if (programList.Add(program) != 0)
			{
				program.DestroyData();
				program = null;
				return null;
			}
			
			AbstractChannelStackLevel stackLevel = new AbstractChannelStackLevel(this, program, filepos, level);
			if (stackLevel == null || stackLevelList.Add(stackLevel) != 0)
			{
				program.DestroyData();
				program = null;
				return null;
			}
			
			// сообщить об изменениях
			if(ChangeChannelStack != null)
			{
				ChangeChannelStack(this, new ChangeChannelStackEventArgs(channel, ChannelStackUpdateTypes.LevelAdd, stackLevel));
				ChangeChannelStack(this, new ChangeChannelStackEventArgs(channel, ChannelStackUpdateTypes.PosChange, stackLevel));
			}
			
			
			PcNcDebugConstants.TraceStackInfo("STACK: AddLevel, level = " + level.ToString() + ", filename " + filename);
			return program;
		}

        /// <summary>
        /// When a loading file finishes and it is the channel's current file, PosChange is raised
        /// for the top level so listeners can resolve the position against the content now
        /// available; other files are ignored.
        /// </summary>
        private void programFile_FileLoaded(object sender, EventArgs e)
        {
            try
            {
                AbstractProgramFile program = sender as AbstractProgramFile;
                if (program == null)
                    return;
                if (channel.FilePosition.Filename != program.NcFileName)
                    return;
                if (ChangeChannelStack != null)
                    ChangeChannelStack(this, new ChangeChannelStackEventArgs(channel, ChannelStackUpdateTypes.PosChange, GetHighLevel()));
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        /// <summary>
        /// Raises LevelPreRelease while the level is still listed and its program alive, then
        /// LevelRelease once both are gone; returns GenericError if the index holds no level.
        /// </summary>
        protected virtual ErrorCodes RemoveLevel(int level)
		{
			if (stackLevelList == null)
				return ErrorCodes.GenericError;
			
			AbstractChannelStackLevel stackLevel = stackLevelList.GetLevel(level);
			if (stackLevel == null)
				return ErrorCodes.GenericError;

            if (ChangeChannelStack != null)
                ChangeChannelStack(this, new ChangeChannelStackEventArgs(channel, ChannelStackUpdateTypes.LevelPreRelease, stackLevel));

			PcNcDebugConstants.TraceStackInfo("STACK: RemoveLevel, level = " + level.ToString() + ", filename " + stackLevel.Filename);
			
            stackLevelList.Remove(stackLevel);
			
			// The main program level releases the whole program list; any other level releases its
			// own program, so returns from subprograms do not leave their programs behind.
			if (level == 0)
			{
				ReleasePrograms();
			}
			else
			{
				programList.Remove(stackLevel.program);
				server.FileManager.RemoveProgramFile(stackLevel.program.ProgramFile);
				stackLevel.program.DestroyData();
			}
			
			if (ChangeChannelStack != null)
				ChangeChannelStack(this, new ChangeChannelStackEventArgs(channel, ChannelStackUpdateTypes.LevelRelease, stackLevel));
			
			stackLevel.DestroyData();
			stackLevel = null;
			
			return ErrorCodes.NoError;
		}
		
		/// <summary>
		/// Stores the new position and raises PosChange without checking the position against the
		/// file; always reports NoError.
		/// </summary>
		protected virtual ErrorCodes ChangeFilePosition(AbstractChannelStackLevel stackLevel, int filepos)
		{
			stackLevel.filepos = filepos;
			
			PcNcDebugConstants.TraceStackInfo("STACK: ChangeFilePosition, level = " + stackLevel.Level.ToString() + ", filename " + stackLevel.Filename + ", filepos = " + filepos.ToString());
			if (ChangeChannelStack != null)
				ChangeChannelStack(this, new ChangeChannelStackEventArgs(channel, ChannelStackUpdateTypes.PosChange, stackLevel));
			
			return ErrorCodes.NoError;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Number of levels, or 0 before Init and after Destroy.
		/// </summary>
		public int Deep
		{
			get 
			{
                if (stackLevelList == null)
					return 0;
                return stackLevelList.GetCount();
			}
		}

		public virtual AbstractChannelStackLevel GetStackLevel(int index)
		{
			if (stackLevelList == null)
				return null;
            return stackLevelList.GetLevel(index);
		}
		/// <summary>
		/// Index 0 is the main program; GetHighLevel returns the deepest, currently running level,
		/// or null when the stack is empty.
		/// </summary>
		public virtual AbstractChannelStackLevel GetMainProgLevel()
		{
			if (stackLevelList == null || stackLevelList.GetCount() <= 0)
				return null;
            return stackLevelList[0];
		}
        public virtual AbstractChannelStackLevel GetHighLevel()
        {
            if (stackLevelList == null || stackLevelList.GetCount() <= 0)
                return null;
            return stackLevelList.GetLevel(stackLevelList.GetCount() - 1);
        }
		#endregion

	}
}
