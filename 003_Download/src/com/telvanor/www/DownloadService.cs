// The download service web reference (DownloadService.asmx) as 003 calls it (ClassGetServerFile.cs,
// LicenseChecker.cs): a WCF client over SOAP 1.1, XmlSerializer wire format like the asmx service.
using System;
using System.ServiceModel;

namespace Download.com.telvanor.www
{
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "Download.com.telvanor.www.DownloadServiceSoap")]
    [XmlSerializerFormat(SupportFaults = true)]
    public interface DownloadServiceSoap
    {
        [OperationContract(Action = "http://tempuri.org/CheckAndUpdateFbaScanLicense", ReplyAction = "*")]
        bool CheckAndUpdateFbaScanLicense(string userId, string password, string oldDeviceKey, string newDeviceKey,
            out string errorMsg, out bool isDeviceKeyUpdated);

        [OperationContract(Action = "http://tempuri.org/GetFileUrls_DataDownloader_91", ReplyAction = "*")]
        bool GetFileUrls_DataDownloader_91(string userId, string password, string license, string version, int zipType,
            ref string error, ref data_file_type[] fileInfo, ref string uniqueKey, ref string licenseUrl);

        [OperationContract(Action = "http://tempuri.org/GetRegZipFileUrls_DataDownloader_91", ReplyAction = "*")]
        bool GetRegZipFileUrls_DataDownloader_91(string userId, string password, string license, string version, int zipType,
            ref string error, ref data_file_type[] fileInfo, ref string uniqueKey, ref string licenseUrl);

        [OperationContract(Action = "http://tempuri.org/GetServerUrls2_RegZip", ReplyAction = "*")]
        ServerUrl2[] GetServerUrls2_RegZip();
    }

    public class DownloadService : DownloadServiceSoap
    {
        private static readonly ChannelFactory<DownloadServiceSoap> Factory = new ChannelFactory<DownloadServiceSoap>(
            new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue }, (EndpointAddress)null);

        /// <summary>The address of the DownloadService.asmx to call.</summary>
        public string Url { get; set; }

        public bool CheckAndUpdateFbaScanLicense(string userId, string password, string oldDeviceKey, string newDeviceKey,
            out string errorMsg, out bool isDeviceKeyUpdated)
        {
            string message = null;
            var updated = false;
            var result = Call(c => c.CheckAndUpdateFbaScanLicense(userId, password, oldDeviceKey, newDeviceKey, out message, out updated));
            errorMsg = message;
            isDeviceKeyUpdated = updated;
            return result;
        }

        public bool GetFileUrls_DataDownloader_91(string userId, string password, string license, string version, int zipType,
            ref string error, ref data_file_type[] fileInfo, ref string uniqueKey, ref string licenseUrl)
        {
            var (e, f, u, l) = (error, fileInfo, uniqueKey, licenseUrl);
            var result = Call(c => c.GetFileUrls_DataDownloader_91(userId, password, license, version, zipType, ref e, ref f, ref u, ref l));
            (error, fileInfo, uniqueKey, licenseUrl) = (e, f, u, l);
            return result;
        }

        public bool GetRegZipFileUrls_DataDownloader_91(string userId, string password, string license, string version, int zipType,
            ref string error, ref data_file_type[] fileInfo, ref string uniqueKey, ref string licenseUrl)
        {
            var (e, f, u, l) = (error, fileInfo, uniqueKey, licenseUrl);
            var result = Call(c => c.GetRegZipFileUrls_DataDownloader_91(userId, password, license, version, zipType, ref e, ref f, ref u, ref l));
            (error, fileInfo, uniqueKey, licenseUrl) = (e, f, u, l);
            return result;
        }

        public ServerUrl2[] GetServerUrls2_RegZip() => Call(c => c.GetServerUrls2_RegZip());

        private T Call<T>(Func<DownloadServiceSoap, T> call)
        {
            var channel = Factory.CreateChannel(new EndpointAddress(Url));
            var client = (IClientChannel)channel;
            try
            {
                var result = call(channel);
                client.Close();
                return result;
            }
            catch
            {
                client.Abort();
                throw;
            }
        }
    }

    /// <summary>One database file on the server: its name and size in bytes.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public class data_file_type
    {
        public string m_file_name { get; set; }

        public long m_file_size { get; set; }
    }

    /// <summary>A download mirror: its DownloadService address, file URL template and display text.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public class ServerUrl2
    {
        public string AmazonServiceUrl { get; set; }

        public string DownloadUrl { get; set; }

        public string DisplayText { get; set; }
    }
}
