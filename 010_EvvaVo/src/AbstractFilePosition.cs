/*
 * Tracks a channel's position in a program file: file name, position, level and subprog_version,
 * plus an update version. SetFilePosition, usable within the assembly, stores new values and
 * raises ChangeChannelFilePosition. GetData returns the same values as event arguments on request.
 */
namespace EvvaVo
{
	using System;

	public class AbstractFilePosition
	{
		protected string filename = "";
		/// <summary>
		/// These start at -1, and the file name starts empty, until SetFilePosition is first
		/// called.
		/// </summary>
		protected int filepos      = -1;
		protected int level        = -1;
		protected int subprog_version = -1;
		protected int version      =  0;
		protected AbstractChannel channel = null;

		public event OnChangeChannelFilePosition ChangeChannelFilePosition = null;

		public AbstractFilePosition(AbstractChannel channel)
		{
			this.channel = channel;
		}

		public AbstractChannel Channel {
			get { return channel; }
		}
		
		public string Filename {
			get { return filename; }
		}
		
		public int Filepos {
			get { return filepos; }
		}
		
		public int Level {
			get { return level; }
		}
		
		public int Subprog_version {
			get { return subprog_version; }
		}
		
		public int Version {
			get { return version; }
		}
		
		// internal function for derived classes only
		internal void SetFilePosition(string filename, int filepos, int level, int subprog_version, int version)
		{
			this.filename        = filename;
			this.filepos         = filepos;
			this.level           = level;
			this.subprog_version = subprog_version;
			// All fields are overwritten first, but the event is raised only when the version
			// differs from the previous one. For example, a call with version 5 after version 5
			// updates the position silently.
			int old_version = this.version;
			this.version         = version;
			if (old_version == version)
				return;
			try {
				if (ChangeChannelFilePosition != null)
					ChangeChannelFilePosition(this, 
											  new ChangeChannelFilePosEventArgs
													(channel.Number,
													 filename,
													 filepos,
													 level,
													 subprog_version,
													 version));
			} catch (Exception e) {
				Logger.LogException(e);
			}
		}

		public void GetData(out ChangeChannelFilePosEventArgs args)
		{
			args = new ChangeChannelFilePosEventArgs(channel.Number, filename, filepos, level, subprog_version, version);
		}
		
	}
}
