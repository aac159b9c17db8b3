/*
 * Builds a machine code from the processor ID and the C: volume serial number, and uses a named
 * CNG key pair to exchange license data with a server. CreateRegisterInfo encrypts the request
 * with the client key and the server public key, then appends the client's public key. CheckKey
 * reverses this: it splits off the server key, decrypts, and compares each field with this machine
 * and the configured values. ServerPubKeyBlob, ProduceID and CustomerName must be set before
 * CheckKey is called.
 */
using System;
using System.Linq;
using Peltazo.License.Common;
using System.Management;
using System.Security.Cryptography;

namespace Peltazo.License.Client
{
    public class Register : IDisposable
    {
        private const string clientKeyName = @"peltazo_license_clientKey";

        public string ServerPubKeyBlob;

        public string ProduceID;//产品名称
        public string CustomerName;//客户名称


        CngKey clientKey;
        string clientPubKeyBlob;

        private bool disposedValue = false;
        public Register()
        {
            // The key is opened or created under a fixed name, and its public half is kept as
            // Base64 so it can travel inside the registration string.
            clientKey = KeyHelper.CreateKeys(clientKeyName);
            clientPubKeyBlob = Convert.ToBase64String(clientKey.Export(CngKeyBlobFormat.EccPublicBlob));
        }

        private string GetProcessID()
        {
            string cpuInfo = string.Empty;
            using (ManagementClass cimobject = new ManagementClass("win32_Processor"))
            {
                using (ManagementObjectCollection moc = cimobject.GetInstances())
                {
                    foreach (ManagementObject mo in moc)
                    {
                        // With several processor instances, the last ID read wins; if there are
                        // none, the result is an empty string.
                        cpuInfo = mo["Processorid"].ToString().Trim();
                    }
                }
            }

            return cpuInfo;
        }

        //获得C盘卷序号
        private string GetDiskVolumeSerialNumber()
        {
            using (ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\""))
            {
                disk.Get();
                return disk.GetPropertyValue("VolumeSerialNumber").ToString();
            }
        }

        #region 接口
        /// <summary>
        /// 获取机器码
        /// </summary>
        /// <returns></returns>
        public string GetMachineCode()
        {
            // The two parts are joined with no separator, so CheckKey must rebuild exactly this
            // string to match.
            string str = GetProcessID() + GetDiskVolumeSerialNumber();

            return str;
        }

        /// <summary>
        /// 生成注册信息（加密后的）
        /// </summary>
        /// <param name="registerInfo">注册信息</param>
        /// <returns></returns>
        public string CreateRegisterInfo(KeyHelper.RegisterInfo registerInfo)
        {
            string fileStr = string.Format("MachineCode:{0},ProduceID:{1},CustomerName:{2},ValidDate:{3}",
                registerInfo.MachineCode, registerInfo.ProduceID, registerInfo.CustomerName, registerInfo.ValidDate);

            // The result has the form "ciphertext@clientPublicKeyBase64", which is the layout
            // CheckKey expects from the server, with the server key in place of the client key.
            return KeyHelper.Encrypt(fileStr, clientKey, ServerPubKeyBlob) + "@" + clientPubKeyBlob;
        }

        /// <summary>
        /// 验证注册信息
        /// </summary>
        /// <param name="licenseInfo"></param>
        /// <returns>成功返回剩余天数，失败抛异常</returns>
        public int CheckKey(string licenseInfo)
        {
            if (!licenseInfo.Contains("@"))
                throw new Exception("许可证验证失败！");

            var temp = licenseInfo.Split('@');

            string licenseContent = temp[0];
            string serverPubKeyBlob = temp[1];

            // An unset ServerPubKeyBlob rejects every license, and the key sent with the license
            // must match it byte for byte.
            if (string.IsNullOrEmpty(ServerPubKeyBlob) || !string.Equals(serverPubKeyBlob, ServerPubKeyBlob, StringComparison.Ordinal))
                throw new Exception("许可证验证失败！");

            var decryptL = KeyHelper.Decrypt(licenseContent, clientKey, ServerPubKeyBlob);

            // Fields are read by position in the order MachineCode, ProduceID, CustomerName,
            // ValidDate, and each value is taken after its first colon.
            var L = decryptL.Split(',');

            if (L.Length < 4)
                throw new Exception("许可证验证失败！");

            if (!L[0].Split(':')[1].Equals(GetMachineCode()))
                throw new Exception("许可证验证失败！");

            if (!L[1].Split(':')[1].Equals(ProduceID))
                throw new Exception("许可证验证失败！");

            if (!L[2].Split(':')[1].Equals(CustomerName))
                throw new Exception("许可证验证失败！");

            // Days drops the fractional part, so 36 hours left gives 1, and a date 12 hours past
            // gives 0 rather than a negative number.
            int validDays = Convert.ToDateTime(L[3].Split(':')[1]).Subtract(DateTime.Now).Days;

            return validDays;
        }

        public bool CheckDate()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// The CNG key is released only on an explicit Dispose; the finalizer path only clears the
        /// cached public key.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    clientKey.Dispose();
                }

                clientPubKeyBlob = null;
                disposedValue = true;
            }
        }

        ~Register()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
    }
}
