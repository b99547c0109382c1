/*
 * Represents one program running at a stack level: the file it executes, its depth, and the
 * program that called it, along with its channel and server. Parent links chain programs down to
 * the main program, whose parent is null when built bottom-up. AbstractProgramList holds them,
 * with Init and Destroy doing nothing.
 */
namespace EvvaVo
{
	/// <summary>
	/// Summary description for AbstractProgram.
	/// </summary>
	public class AbstractProgram
	{
		#region Members
		protected AbstractServer server;
		protected AbstractChannel channel;
		protected AbstractProgramFile programFile;
		protected AbstractProgram parent;
		protected int level;
		#endregion

		public AbstractProgram( AbstractServer server, AbstractChannel channel, AbstractProgramFile programFile, int level, AbstractProgram parent )
		{
			this.server = server;
			this.channel = channel;
			this.programFile = programFile;
			this.level = level;
			this.parent = parent;
		}

		#region Properties
		public AbstractProgram Parent			{ get { return parent;	} }
		public int Level						{ get { return level;	} }
		public AbstractProgramFile ProgramFile	{ get { return programFile;	} }
		#endregion

		/// <summary>
		/// Only the level index changes; parent and file stay as they are, and no event is raised.
		/// </summary>
		internal void ChangeLevel(int level)
		{
			if( this.level == level )
				return;
			
			this.level = level;
		}
		/// <summary>
		/// Delegates to InternalDestroyData, which releases nothing itself.
		/// </summary>
		internal void DestroyData()
		{
			InternalDestroyData();
		}
		protected void InternalDestroyData()
		{
		}
	}
    public class AbstractProgramList : AbstractTypedList<AbstractProgram>
    {
        public AbstractProgramList()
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

    }


}
