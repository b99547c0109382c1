using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// Лицензия терминала. Отпечаток системы - SHA-256 от постоянных идентификаторов машины;
    /// лицензионный ключ - подпись RSA (PKCS#1, SHA-256) этого отпечатка в Base64, выданная
    /// разработчиками. Здесь только открытый ключ: ключ лицензии этим кодом не получить.
    /// </summary>
    public static class LicenseUtilites
    {
        private const string PublicKeyModulus =
            "yMS4+sSKmIsYdA0yPMWrz1/bZJtem9UYeVI5NHB10kCMThErIVYcUTpWS79hfHA6+oZOcZBxBNGBdydgnVZIw465NItVVo0y3Ae1r9DZK7RUGk9sxWbFhiYLNlysIrDjXc7672hChq+JZjgFXZtkjqmNNIAe0w+gyGxwEpd7FvfgmuiFukY1DlZMn+PGfeP1ApeaHgEbqtjzoJ15kWks/bGsj5YnbdQ5iCwq3RYWsie8D0TjCetCgI/4YbyRVjI8PHUakxWfGpEdgR8JyqTO6GLsUvV/2Cb4PGcOfY8BBhM2LCF72MrSOCzMDjM/zZaJLFHEOPLcAGeBKB53kuZDGw==";
        private const string PublicKeyExponent = "AQAB";

        /// <summary>
        /// Под Windows - процессор, материнская плата, BIOS, UUID и MAC-адреса сетевых карт (WMI);
        /// вне Windows WMI нет, берётся /etc/machine-id.
        /// </summary>
        public static string getSystemFingerPrint()
        {
            string ids;
            if (OSUtilites.IsWindowsPlatform())
                ids = OSUtilites.getProcessorID() + "|" + OSUtilites.getMBSerial() + "|" + OSUtilites.getBIOSSerial() + "|" +
                      OSUtilites.getProductUUID() + "|" + OSUtilites.getSortedPhyMAC();
            else
                ids = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : string.Empty;

            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(ids))).Replace("-", string.Empty);
        }

        /// <summary>
        /// Ключ годен, если это подпись отпечатка этой системы открытым ключом разработчиков.
        /// </summary>
        public static bool isLicenseOk(string licenseID)
        {
            if (string.IsNullOrEmpty(licenseID))
                return false;

            byte[] signature;
            try
            {
                signature = Convert.FromBase64String(licenseID.Trim());
            }
            catch (FormatException)
            {
                return false;
            }

            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.PersistKeyInCsp = false;
                rsa.ImportParameters(new RSAParameters
                {
                    Modulus = Convert.FromBase64String(PublicKeyModulus),
                    Exponent = Convert.FromBase64String(PublicKeyExponent)
                });
                using (SHA256 sha = SHA256.Create())
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(getSystemFingerPrint()), sha, signature);
            }
        }
    }
}
