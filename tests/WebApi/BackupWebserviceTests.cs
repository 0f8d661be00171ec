using System.Collections.Generic;
using System.Threading.Tasks;
using WebApiLib;
using Xunit;

namespace Tests.WebApi
{
    [Collection("device")]
    public class BackupWebserviceTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _servers;

        public BackupWebserviceTests(ServerFixture servers) => _servers = servers;

        private static string GetUrl(RawDataTypeID type) => "SettingsAPI/GetRawData?typeID=" + (int)type;

        [Fact]
        public async Task Settings_saved_for_a_type_are_read_back()
        {
            PortalSession.SignIn(_servers, PortalSession.Parent, PortalSession.ParentPassword);
            var audio = new Dictionary<string, string> { ["BuySound"] = "3", ["RejectSound"] = "7" };

            await BackupWebservice.Instance.SaveData("SettingsAPI/SaveRawData", audio, RawDataTypeID.Audio);
            var restored = await BackupWebservice.Instance.GetData<Dictionary<string, string>>(GetUrl(RawDataTypeID.Audio));

            Assert.Equal(audio, restored);
            Assert.Null(await BackupWebservice.Instance.GetData<Dictionary<string, string>>(GetUrl(RawDataTypeID.Other)));
        }

        [Fact]
        public async Task With_nothing_saved_a_restore_that_needs_data_is_told_so()
        {
            PortalSession.SignIn(_servers, PortalSession.Child, PortalSession.ChildPassword);

            await Assert.ThrowsAsync<NoDataException>(() =>
                BackupWebservice.Instance.GetData<Dictionary<string, string>>(GetUrl(RawDataTypeID.SalesRank), throwOnNoData: true));
        }
    }
}
