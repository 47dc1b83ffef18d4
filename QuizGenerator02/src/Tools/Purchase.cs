/*
 * Runs the in-app purchase of one product and wraps every outcome in a PurchaseResult. A failed
 * connection, a null purchase and any exception each become a Failed result with a message, and
 * the billing connection is closed in finally on every path.
 */
using System;
using System.Threading.Tasks;
using LannoTia;
using Xamarin.Forms;
using TranslatorLibrary;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace QuizGenerator02.Tools
{
    public class Purchase
    {

        const string PRODUCTID = "noads01";

        public static async Task<PurchaseResult> BuyPurchase()
        {
            try
            {
                var billing = CrossInAppBilling.Current;
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    return new PurchaseResult(Plugin.InAppBilling.Abstractions.PurchaseState.Failed, Translator.Dic.NoInternetConnection);
                }

                var purchase = await billing.PurchaseAsync(PRODUCTID, ItemType.InAppPurchase, "apppayload");

                //possibility that a null came through.
                if(purchase == null)
                {
                    return new PurchaseResult(Plugin.InAppBilling.Abstractions.PurchaseState.Failed, Translator.Dic.Purchase_State_Unknown);
                }
                // This constructor also updates the stored purchase preferences from the purchase
                // state.
                return new PurchaseResult(purchase);
                
            }
            catch (Exception x)
            {
                return new PurchaseResult(Plugin.InAppBilling.Abstractions.PurchaseState.Failed, x.Message);
            }
            finally
            {
                // Runs after every return, including the early ones.
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }
    }
}
