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
			currentLevel = NcUserLevel.ObserverLevel;
		}
		
		byte[] GetHashForPassword(string password)
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] passbyte = Encoding.Unicode.GetBytes(password);
			byte[] hash = md5.ComputeHash(passbyte);
			if (hash.GetLength(0) != 16) {
				throw new ArgumentOutOfRangeException("md5hash", "Computed hash has invalid length");
			}
			return hash;
		}
		
		NcUserLevel GetUserLevelForInt(int inLevel)
		{
			switch (inLevel) {
				case 0:
					return NcUserLevel.DeveloperLevel;
				case 1:
					return NcUserLevel.ManufacturerLevel;
				case 2:
					return NcUserLevel.SetterLevel;
				case 3:
					return NcUserLevel.ProgrammerLevel;
				case 4:
					return NcUserLevel.OperatorLevel;
				default:
					return NcUserLevel.ObserverLevel;
			}
		}
		
		int GetIntForUserLevel(NcUserLevel level)
		{
			switch (level) {
				case NcUserLevel.DeveloperLevel:
					return 0;
				case NcUserLevel.ManufacturerLevel:
					return 1;
				case NcUserLevel.SetterLevel:
					return 2;
				case NcUserLevel.ProgrammerLevel:
					return 3;
				case NcUserLevel.OperatorLevel:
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
			
			if (res != ErrorCodes.NoError) {
				return false;
			}
			else {
				NcUserLevel level = GetUserLevelForInt(inlevel);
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
			currentLevel = NcUserLevel.ObserverLevel;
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
			if ((currentLevel > NcUserLevel.OperatorLevel) || (currentLevel > level)) {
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
				case NcUserLevel.DeveloperLevel:
					return "Разработчик системы управления";
				case NcUserLevel.ManufacturerLevel:
					return "Станкостроитель";
				case NcUserLevel.SetterLevel:
					return "Наладчик оборудования";
				case NcUserLevel.ProgrammerLevel:
					return "Разработчик УП";
				case NcUserLevel.OperatorLevel:
					return "Оператор";
				default:
					return "Наблюдатель";
			}
		}
	}
}
