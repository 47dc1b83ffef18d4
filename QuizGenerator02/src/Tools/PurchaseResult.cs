/*
 * Turns a billing purchase state into a translated user message and keeps the purchase preferences
 * in step with it. Both public constructors delegate to the private one, which settles the state,
 * maps it to a message and sets the Purchased preference for owning states. When Purchased is set
 * and a purchase is present, its id, token and state are persisted; otherwise any error text is
 * appended.
 */
using Plugin.InAppBilling.Abstractions;
using LannoTia;
using TranslatorLibrary;

namespace QuizGenerator02.Tools
{
    public class PurchaseResult
    {
        public PurchaseResult(PurchaseState purchaseState, string errorMessage)
            : this(purchaseState, null, errorMessage)
        {

        }

        /// <summary>
        /// Needs a non-null purchase, since its State is read before the private constructor runs.
        /// </summary>
        public PurchaseResult(InAppBillingPurchase purchase, string errorMessage = null)
            : this(purchase.State, purchase, errorMessage)
        {

        }

        /// <summary>
        /// Constructor for cancelled or puchase or empty purchase list
        /// </summary>
        /// <param name="purchase"></param>
        /// <param name="errorMessage">Will be null, if nothing went wrong</param>
        private PurchaseResult(PurchaseState purchaseState, InAppBillingPurchase purchase = null, string errorMessage = null)
        {
            PurchaseStateResult = purchaseState;
       
            // The purchase's own state replaces the passed one.
            if(purchase != null)
            {
                PurchaseStateResult = purchase.State;
            }

            // FreeTrial, Purchased and Restored set Purchased to true, Refunded sets it to false,
            // and other states leave it unchanged.
            switch (PurchaseStateResult)
            {
                case PurchaseState.Canceled:
                    UserMesssage = Translator.Dic.Purchase_State_Caneled;
                    break;
                case PurchaseState.Deferred:
                    UserMesssage = Translator.Dic.Purchase_State_Deferred;
                    break;
                case PurchaseState.FreeTrial:
                    RSPrefs.Purchased.Set(true);
                    UserMesssage = Translator.Dic.Purchase_State_FreeTrial;
                    break;
                case PurchaseState.PaymentPending:
                    UserMesssage = Translator.Dic.Purchase_State_PaymentPending;
                    break;
                case PurchaseState.Purchased:
                    RSPrefs.Purchased.Set(true);
                    UserMesssage = Translator.Dic.Purchase_State_Purchased;
                    break;
                case PurchaseState.Purchasing:
                    UserMesssage = Translator.Dic.Purchase_State_Purchasing;
                    break;
                case PurchaseState.Refunded:
                    RSPrefs.Purchased.Set(false);
                    UserMesssage = Translator.Dic.Purchase_State_Refunded;
                    break;
                case PurchaseState.Restored:
                    RSPrefs.Purchased.Set(true);
                    UserMesssage = Translator.Dic.Purchase_State_Restored;
                    break;
                default:
                    UserMesssage = Translator.Dic.Purchase_State_Failed;
                    break;
            }

            // Reads the stored preference rather than this result's state, so an earlier purchase
            // also counts.
            if (RSPrefs.Purchased.Get() && purchase != null)
            {
                int stateAsInt = (int)PurchaseStateResult;
                RSPrefs.PurchaseId.Set(purchase.Id, false);
                RSPrefs.PurchaseToken.Set(purchase.PurchaseToken, false);
                RSPrefs.PurchaseState.Set(stateAsInt);
                UserMesssage += "\n" + Translator.Dic.YouWillNeverSeeAnotherAdAgain;
            }
            else if (!string.IsNullOrEmpty(errorMessage))
            {
                // E.g. state Failed, no purchase and error "offline" give the failed text, a new
                // line and "(offline)".
                UserMesssage += "\n("+errorMessage + ")";
            }
        }

        public bool Success
        {
            get;
        }
        public string UserMesssage
        {
            get;
        }

        private PurchaseState PurchaseStateResult { get; }
    }
}
