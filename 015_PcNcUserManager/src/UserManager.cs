/*
 * Tracks the current session's access level, which starts at Spectator. Login hashes the password,
 * asks the comm client (set through Client first) whether it is accepted, and maps the returned
 * integer to a level. Logout drops back to Spectator. Both notify subscribers through
 * UserLevelChanged. Password changes go through the same client, and GetMaskForCurLevel gives a
 * Russian label for the level.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using EvvaVo;
using PcNcCommClient;

namespace PcNcUserManager
{
	public class UserManager : IUserManager
	{
		NcUserLevel currentLevel;
		AbstractCommClient client;
		
		public UserManager()
		{
			currentLevel = NcUserLevel.Spectator;
		}
		
		byte[] GetHashForPassword(string password)
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			// Hashes the UTF-16 little-endian bytes, so "ab" becomes four bytes before MD5.
			byte[] passbyte = Encoding.Unicode.GetBytes(password);
			byte[] hash = md5.ComputeHash(passbyte);
			if (hash.GetLength(0) != 16) {
				throw new ArgumentOutOfRangeException("md5hash", "Computed hash has invalid length");
			}
			return hash;
		}
		
		/// <summary>
		/// Wire codes 0 to 4 map to levels; any other value, negative ones included, yields
		/// Spectator.
		/// </summary>
		NcUserLevel GetUserLevelForInt(int inLevel)
		{
			switch (inLevel) {
				case 0:
					return NcUserLevel.NcDeveloper;
				case 1:
					return NcUserLevel.MachineDeveloper;
				case 2:
					return NcUserLevel.TechnicalSpecialist;
				case 3:
					return NcUserLevel.Programmer;
				case 4:
					return NcUserLevel.Operator;
				default:
					return NcUserLevel.Spectator;
			}
		}
		
		/// <summary>
		/// Inverse of GetUserLevelForInt; Spectator and any unlisted level give 5, e.g. Programmer
		/// gives 3.
		/// </summary>
		int GetIntForUserLevel(NcUserLevel level)
		{
			switch (level) {
				case NcUserLevel.NcDeveloper:
					return 0;
				case NcUserLevel.MachineDeveloper:
					return 1;
				case NcUserLevel.TechnicalSpecialist:
					return 2;
				case NcUserLevel.Programmer:
					return 3;
				case NcUserLevel.Operator:
					return 4;
				default:
					return 5;
			}
		}
		
		public AbstractCommClient Client
		{
			set { client = value; }
		}
		
		public bool Login(string password)
		{
			if (client == null) {
				return false;
			}
			byte[] hash = GetHashForPassword(password);
			int inlevel;
			ErrorCodes res = client.CanLogin(hash, out inlevel);
			
			// Any error leaves the current level untouched.
			if (res != ErrorCodes.NoError) {
				return false;
			}
			else {
				NcUserLevel level = GetUserLevelForInt(inlevel);
				// Re-logging at the same level succeeds without raising UserLevelChanged.
				if (level == currentLevel) {
					return true;
				}
				currentLevel = level;
				if (UserLevelChanged != null) {
					UserLevelChanged(this, new UserLevelChangedEventArgs(currentLevel));
				}
				return true;
			}
		}
		
		public void Logout()
		{
			// Unlike Login, this raises the event even when the level was already Spectator.
			currentLevel = NcUserLevel.Spectator;
			if (UserLevelChanged != null) {
				UserLevelChanged(this, new UserLevelChangedEventArgs(currentLevel));
			}
		}
		
		public event EventHandler<UserLevelChangedEventArgs> UserLevelChanged;
		
		public NcUserLevel CurrentLevel
		{
			get { return currentLevel; }
		}
		
		public bool SetPasswordForUserLevel(NcUserLevel level, string password)
		{
			// Compares the enums' underlying values, so the check depends on NcUserLevel's
			// declared order.
			if ((currentLevel > NcUserLevel.Operator) || (currentLevel > level)) {
				return false;
			}
			byte[] hash = GetHashForPassword(password);
			ErrorCodes res = client.ChangePassword(hash, (short)GetIntForUserLevel(level));
			if (res != ErrorCodes.NoError) {
				return false;
			}
			return true;
		}
		
		public string GetMaskForCurLevel()
		{
			switch (currentLevel) {
				case NcUserLevel.NcDeveloper:
					return "Разработчик системы управления";
				case NcUserLevel.MachineDeveloper:
					return "Станкостроитель";
				case NcUserLevel.TechnicalSpecialist:
					return "Наладчик оборудования";
				case NcUserLevel.Programmer:
					return "Разработчик УП";
				case NcUserLevel.Operator:
					return "Оператор";
				default:
					return "Наблюдатель";
			}
		}
	}
}
