/*
 * Drives the equip shop and the package shop from the lobby. The first test buys a 2000-gold mount
 * with the default 3000 gold and equips it. A new device on the same folder then must show the
 * gold, the owned item and the spawned horse kept. The second test checks that a purchase the gold
 * cannot cover leaves gold and the buy button unchanged, and the third switches the package shop's
 * panels and returns.
 */
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        [Fact]
        public void EquipShopBuysAndEquipsAMountThatIsKeptAfterARestart()
        {
            Device device = Device.InLobby();
            // The banner ad is hidden while the equip shop is open and shown again when it closes.
            Assert.Contains("ad: banner hidden", device.Run("click armor_shop_btn", "frames 2"));

            // "click 2", and "click 3" in the next test, pick items by their position in the open
            // tab.
            string item = device.Run("click mount_tab", "click 2", "show");
            Assert.Contains("item_name \"Black Destrier\"", item);
            Assert.Contains("label_name \"Move Speed\"", item);
            Assert.Contains("cost \"2000\"", item);

            Assert.Contains("message_label \"Buy this item?\"", device.Run("click buy_button", "show"));
            // 3000 minus the 2000 cost leaves 1000.
            Assert.Contains("gold_label \"1000\"", device.Run("click ok_button", "show"));
            // Equipping puts empire_horse02 under player_spawn in place of the default horse.
            Assert.Contains("player_spawn/empire_horse02(Clone)", device.Run("click equip_button", "show"));

            string lobby = device.Run("click equip_exit_button", "frames 2", "show");
            Assert.Contains("ad: banner shown", lobby);
            Assert.Contains("armor_shop_btn [", lobby);
            device.Run("quit");

            string again = Device.InLobby(device.Folder).Run("click armor_shop_btn", "click mount_tab", "show");
            Assert.Contains("gold_label \"1000\"", again);
            Assert.Contains("item_name \"Black Destrier\"", again);
            // After the restart the owned item's buy button is disabled.
            Assert.Contains("buy_button (button, disabled)", again);
            Assert.Contains("player_spawn/empire_horse02(Clone)", again);
        }

        [Fact]
        public void BuyingWithTooLittleGoldIsRefused()
        {
            Device device = Device.InLobby();
            string refused = device.Run("click armor_shop_btn", "click 3", "click buy_button", "click ok_button", "show");

            Assert.Contains("message_label \"Not enough gold.\"", refused);
            Assert.Contains("gold_label \"3000\"", refused);
            // The buy button stays enabled because nothing was bought.
            Assert.Contains("buy_button (button)", refused);
        }

        [Fact]
        public void PackageShopSwitchesPanelsAndBackReturnsToTheLobby()
        {
            Device device = Device.InLobby();
            Assert.Contains("title \"Tickets\"", device.Run("click item_shop_btn", "show"));

            string gold = device.Run("click gold_button", "show");
            Assert.Contains("title \"Gold\"", gold);
            Assert.DoesNotContain("title \"Tickets\"", gold);
            Assert.Contains("title \"Gems\"", device.Run("click cash_button", "show"));

            string lobby = device.Run("click back_button", "show");
            Assert.DoesNotContain("title \"Gems\"", lobby);
            Assert.Contains("item_shop_btn [", lobby);
        }
    }
}
