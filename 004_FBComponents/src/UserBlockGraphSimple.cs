/*
 * Block graphic whose model is a UserBlock. Model returns null if objectPLC is later replaced with
 * a different model type.
 */
using System;
using FBComponents.Properties;

namespace FBComponents
{
    [Serializable]
    public class UserBlockGraphSimple : BlockGraph
    {
        #region Constructor

        public UserBlockGraphSimple() : base()
        {
            objectPLC = new UserBlock();
        }

        #endregion

        #region Props
        public UserBlock Model
        {
            get { return objectPLC as UserBlock; }
        }
        #endregion

    }
}
