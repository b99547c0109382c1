using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using EvvaVo;
using PcNcCommClient;
using PcNcUserManager;
using Xunit;

namespace Tests
{
    [Collection("Kernel")]
    public class PcNcUserManagerTests
    {
        readonly KernelFixture kernel;

        public PcNcUserManagerTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        [Fact]
        public void LoginLevelsLogoutAndPasswordRule()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                // The kernel knows a Programmer password, given as MD5 over its UTF-16 bytes.
                byte[] hash = new MD5CryptoServiceProvider().ComputeHash(Encoding.Unicode.GetBytes("Программист"));
                Assert.Equal(ErrorCodes.NoError, client.ChangePassword(hash, 3));

                UserManager users = new UserManager();
                users.Client = client;
                List<NcUserLevel> changes = new List<NcUserLevel>();
                users.UserLevelChanged += (s, e) => changes.Add(e.Level);

                // An unknown password leaves the level at Spectator, and at that level no password
                // can be set.
                Assert.False(users.Login("чужой"));
                Assert.Equal(NcUserLevel.Spectator, users.CurrentLevel);
                Assert.False(users.SetPasswordForUserLevel(NcUserLevel.Operator, "оп"));

                Assert.True(users.Login("Программист"));
                Assert.Equal(NcUserLevel.Programmer, users.CurrentLevel);
                // Logging in again at the same level succeeds but raises no change, so Programmer
                // appears only once at this point in changes.
                Assert.True(users.Login("Программист"));

                // This password is refused, so "наладчик" never becomes valid, as checked below.
                Assert.False(users.SetPasswordForUserLevel(NcUserLevel.TechnicalSpecialist, "наладчик"));
                Assert.True(users.SetPasswordForUserLevel(NcUserLevel.Operator, "оп"));
                Assert.True(users.Login("оп"));
                Assert.Equal(NcUserLevel.Operator, users.CurrentLevel);
                Assert.False(users.Login("наладчик"));

                // A level's new password replaces its old one.
                Assert.True(users.Login("Программист"));
                Assert.True(users.SetPasswordForUserLevel(NcUserLevel.Operator, "оператор"));
                Assert.False(users.Login("оп"));
                Assert.True(users.Login("оператор"));

                users.Logout();
                Assert.Equal(NcUserLevel.Spectator, users.CurrentLevel);
                // One entry per real change: the logins at 510, 516, 521 and 524, then the logout.
                Assert.Equal(new[] { NcUserLevel.Programmer, NcUserLevel.Operator, NcUserLevel.Programmer, NcUserLevel.Operator, NcUserLevel.Spectator }, changes.ToArray());
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }
    }
}
