/*
 * Walks the ad-removal purchase and restore flows on the stage's hint screen, the in-game menu and
 * the title scene. It checks the store dialog's text and buttons and the ads on show. The store
 * system's result events are wired to the screen handlers by hand. Purchases then fail until the
 * test sets IAPExtention.paid, and after that the same handlers take the paid path. Before each
 * retry the info text is blanked, so a message that reappears shows the retry itself produced it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PurchaseTests : EngineTest
    {
        /// <summary>
        /// The three dialog messages the assertions compare exactly, line breaks included: failed
        /// purchase, receipt error and no purchase found.
        /// </summary>
        const string Faild = "購入処理中にエラーが\n発生しました。\n\n通信環境のいいところで\nもう一度お試しください。";
        const string ReceiptFaild = "購入処理中にエラーが\n発生しました。\n\nアプリを再起動し、\n復元ボタンからお試しください。";
        const string None = "購入情報がありません。";

        [Fact]
        public void J04_AdRemovalPurchase()
        {
            var s = StageScenes.Register("Stage01", typeof(BaseGameManager), st => st.Room("さくらの部屋", "さくらの部屋", true));
            // BuildUI sets the toolbar's adremove_height to 0.5 before the scene is built; the
            // bottom bar's shift after the paid purchase is measured against it.
            s.BuildUI = st => UnityHost.SetField(st.ToolBar, "adremove_height", 0.5f);
            Assert.True(s.Boot());
            var hint = s.Hint;
            var menu = s.Menu;
            var ads = AdManager.Instance;
            Assert.True(UnityHost.RunUntil(() => hint.IsDLFinish, 5f));
            var iap = UnityHost.GetField<IAPSystem>(hint, "iapsystem");
            var info = UnityHost.GetField<Text>(hint, "iapinfo");
            // All four result events are wired so the store's answers reach the hint screen's
            // dialog, whichever screen opened it.
            iap.PurchaseSucces.AddPersistentListener(hint.PurchaseSucces);
            iap.PurchaseFaild.AddPersistentListener(hint.PurchaseFaild);
            iap.ReceiptFaild.AddPersistentListener(hint.ReceiptFaild);
            iap.PurchaseNone.AddPersistentListener(hint.PurchaseNone);

            // On the hint screen: the store answers unpaid and the failure dialog offers a retry.
            hint.Show();
            hint.OnTab(1);
            Assert.True(hint.IsIAPBanner);
            // While the dialog is up on the hint screen no rectangle is shown; the upper rectangle
            // returns only on cancel.
            hint.OnPurchase();
            Assert.True(hint.IsIAPDialog);
            Assert.True(hint.IsIAPDialogBtn);
            Assert.Equal(Faild, info.text);
            Assert.Empty(ads.ShownRectangles);
            // A retry follows the last result: a failed purchase is bought again, a receipt error checked again.
            info.text = "";
            hint.OnPurchseRetry();
            Assert.Equal(Faild, info.text);
            // Setting remove_ads to receipt_error and firing ReceiptFaild makes the last result a
            // receipt error, so the next retry checks again instead of buying; that check finds
            // nothing and shows the no-purchase text with the close button.
            IAPExtention.SetState("remove_ads", "receipt_error");
            iap.ReceiptFaild.Invoke();
            Assert.Equal(ReceiptFaild, info.text);
            hint.OnPurchseRetry();
            Assert.Equal(None, info.text);
            Assert.True(hint.IsIAPDialogCloseBtn);
            hint.OnPurchaseCancel();
            Assert.False(hint.IsIAPDialog);
            Assert.Equal(new[] { "上段レクタングル" }, ads.ShownRectangles);
            // The hint screen is closed silently before the menu is opened.
            hint.Close_NoSE();

            // From the menu: a restore finds nothing; the cancel frees the menu.
            menu.MenuShow();
            // A restore started from the menu opens the hint screen's dialog, and the menu stops
            // taking taps until the cancel.
            menu.OnReStore();
            Assert.True(menu.IsColl);
            Assert.True(hint.IsIAPDialog);
            Assert.Equal(None, info.text);
            hint.OnPurchaseCancel();
            Assert.False(menu.IsColl);
            Assert.Equal(new[] { "レクタングル" }, ads.ShownRectangles);

            // Paid (only a test can): the bottom bar takes the banner's place and no ad shows again.
            IAPExtention.paid = true;
            // The bottom bar's height before paying; after the purchase it must sit higher by
            // exactly adremove_height, 0.5, checked to 3 decimals.
            float y = s.Bottombar.transform.localPosition.y;
            // With paid set the purchase succeeds: the success object shows, the info text hides
            // and the menu's ad-removal banner goes away.
            menu.OnPurchase();
            Assert.True(UnityHost.GetField<GameObject>(hint, "iap_succes").activeSelf);
            Assert.False(info.gameObject.activeSelf);
            Assert.False(menu.IsIAPBanner);
            Assert.Equal(0.5f, s.Bottombar.AnchorHeight);
            Assert.Equal(y + 0.5f, s.Bottombar.transform.localPosition.y, 3);
            hint.OnPurchaseCancel();
            menu.MenuClose();
            // Once the menu closes neither rectangles nor banners are shown.
            Assert.Empty(ads.ShownRectangles);
            Assert.Empty(ads.ShownBanners);
        }

        [Fact]
        public void J04_AdRemovalPurchase_Title()
        {
            // Builds the title scenes and boots Home; the title music starting is taken as the
            // sign the scene is up, with a 10 s limit.
            TitleScenes.Register();
            UnityHost.Boot("Home");
            Assert.True(UnityHost.RunUntil(() => AudioController.IsPlaying("title"), 10f));
            var home = Object.FindObjectOfType<Home>();
            var iap = UnityHost.GetField<IAPSystem>(home, "iapsystem");
            var info = UnityHost.GetField<Text>(home, "iapinfo");
            // Before paying, the title offers the restore button and shows the escape banner.
            Assert.True(home.IsIAPRestore);
            Assert.True(UnityHost.GetField<AdEscapeBanner>(home, "escape").IsShown);

            home.OnReStore();
            Assert.True(home.IsIAPDialog);
            Assert.True(home.IsIAPDialogCloseBtn);
            Assert.Equal(None, info.text);
            // Nothing bought yet: nothing to retry.
            home.OnPurchseRetry();
            Assert.Equal(None, info.text);
            // The dialog's buy button, wired to the store; its retry buys again.
            iap.Purchase("remove_ads");
            Assert.True(home.IsIAPDialogBtn);
            Assert.Equal(Faild, info.text);
            info.text = "";
            home.OnPurchseRetry();
            Assert.Equal(Faild, info.text);
            // ReceiptFaild only swaps the message here; cancel then closes the dialog.
            iap.ReceiptFaild.Invoke();
            Assert.Equal(ReceiptFaild, info.text);
            home.OnPurchaseCancel();
            Assert.False(home.IsIAPDialog);

            // Paid (only a test can): the restore finds it, and the next title shows neither restore button nor ads.
            IAPExtention.paid = true;
            // With paid set, restore finds the purchase: the restore button goes and the success
            // object shows.
            home.OnReStore();
            Assert.False(home.IsIAPRestore);
            Assert.True(UnityHost.GetField<GameObject>(home, "iap_succes").activeSelf);
            // Reloading Home gives a new Home instance, found again after 3 s, so the restore
            // button and escape banner states are read afresh after the purchase.
            SceneManager.LoadScene("Home");
            UnityHost.Run(3f);
            home = Object.FindObjectOfType<Home>();
            Assert.False(home.IsIAPRestore);
            Assert.False(UnityHost.GetField<AdEscapeBanner>(home, "escape").IsShown);
            Assert.True(AudioController.IsPlaying("title"));
        }
    }
}
