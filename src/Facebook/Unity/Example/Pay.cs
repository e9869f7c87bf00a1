/*
 * Example menu that reads a product string from a text field and, on "Call Pay", starts a Facebook
 * Canvas payment for it.
 */
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity.Example
{
    // From Tutorial at https://developers.facebook.com/docs/gamingpayments/tutorial. Please refer to the tutorial for additonal explanations.
    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref payProduct);

            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }


        void CallFBPay()
        {
            FacebookDelegate<IPayResult> callback = this.HandleResult;
            // Pays for one unit with the "purchaseitem" action, leaves the other optional
            // arguments null and passes the outcome to HandleResult.
            FB.Canvas.Pay(this.payProduct, "purchaseitem", 1, null, null, null, null, null, callback);
        }
    }
}
