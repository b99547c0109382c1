using System;

namespace EvvaVo
{
    /// <summary>
    /// Manages the NC user access level: login raises the level by password, logout returns to
    /// operator.
    /// </summary>
    public interface IUserManager
    {
        /// <summary>
        /// Proper password for operator level.
        /// </summary>
        ///
        bool Login(string password);

        /// <summary>
        /// Switch level to operator.
        /// </summary>
        void Logout();

        /// <summary>
        /// Raised when level is changed.
        /// </summary>
        /// 
        event EventHandler<UserLevelChangedEventArgs> UserLevelChanged;

        /// <summary>
        /// Read user level from SoftPlc.
        /// </summary>
        /// 
        NcUserLevel CurrentLevel { get; }

        /// <summary>
        /// Set password for user level to SoftPlc.
        /// </summary>
        /// <param name="level">New level.</param>
        /// <param name="password">Password</param>
        /// <returns> True if password is proper, else -> false. </returns>
        ///
        bool SetPasswordForUserLevel(NcUserLevel level, string password);

        /// <summary>
        /// Returns the access mask string that applies to CurrentLevel.
        /// </summary>
        string GetMaskForCurLevel();
    }
}
