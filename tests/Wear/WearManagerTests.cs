using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Gms.Wearable;
using WearHelperLib;
using Xunit;

namespace Tests.Wear
{
    [Collection("device")]
    public class WearManagerTests
    {
        [Fact]
        public async Task Data_sent_to_the_watch_arrives_as_a_data_item_and_a_message()
        {
            var manager = new WearManager(new Activity());
            manager.Start();

            await manager.SendDataAsync(WearManager.Phone_Data, "<WearIncomingMessage />");

            var item = PairedWatch.GetDataItem(WearManager.CountPath);
            var msg = Encoding.ASCII.GetString(item.GetByteArray("MsgKey")).Deserialize<Msg>();
            Assert.Equal(WearManager.Phone_Data, msg.Key);
            Assert.Equal("<WearIncomingMessage />", msg.Message);
            var message = PairedWatch.Messages.Last();
            Assert.Equal("MsgKey", message.Key);
            Assert.Equal(WearManager.Phone_Data, Encoding.ASCII.GetString(message.Value).Deserialize<Msg>().Key);
            manager.Stop();
        }

        [Fact]
        public void A_message_from_the_watch_is_raised_on_the_phone() => UiThread.Run(() =>
        {
            var manager = new WearManager(new Activity());
            Msg received = null;
            manager.MessageReceived += (s, m) => received = m;
            manager.Start();

            var xml = new Msg { Key = WearManager.SELECTED_RESULT, Message = "2:" }.Serialize();
            PairedWatch.SendMessage("MsgKey", Encoding.ASCII.GetBytes(xml));
            Android.OS.Looper.MainLooper.Pump(20, 2000);

            Assert.NotNull(received);
            Assert.Equal(WearManager.SELECTED_RESULT, received.Key);
            Assert.Equal("2:", received.Message);
            manager.Stop();
            return Task.CompletedTask;
        });
    }
}
