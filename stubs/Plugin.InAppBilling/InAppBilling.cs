/*
 * Stand-in for Plugin.InAppBilling, the store's billing service. It connects, but a purchase is
 * never paid: the store answers with a failed purchase, so the app keeps showing ads.
 */
using System;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseState { Purchased, Canceled, Refunded, Purchasing, Failed, Restored, Deferred, FreeTrial, PaymentPending, Unknown }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string verifyPurchase = null);
        Task DisconnectAsync();
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new UnpaidBilling();
    }

    class UnpaidBilling : IInAppBilling
    {
        /// <summary>
        /// Gives true at once without reaching any store, where the plugin connects to the
        /// platform's billing service.
        /// </summary>
        public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase) => Task.FromResult(true);

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string verifyPurchase = null)
        {
            Console.WriteLine("[billing] " + productId + " was not paid");
            // No store dialog is shown, and the result has no PurchaseToken.
            return Task.FromResult(new InAppBillingPurchase { Id = Guid.NewGuid().ToString(), ProductId = productId, State = PurchaseState.Failed });
        }

        public Task DisconnectAsync() => Task.CompletedTask;
    }
}
