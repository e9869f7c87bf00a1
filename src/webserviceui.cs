/*
 * Sends login and forgot-password requests with the text from the UI fields. The JSON reply is
 * shown in responseText and the outcome is logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebServiceUI : MonoBehaviour
{
    public Text emailText, extrasText, passwordText, countryText, responseText;

    public void Login()
    {
        // The callback is set before each request and replaces any earlier one, so only the latest
        // handler gets the result.
        WebService.instance.onLogin = (WebServiceResult wsr) => {
            responseText.text = wsr.jsonResponse;

            if (wsr.success)
            {
                Debug.Log("Login successfully");
            }
            else
            {
                Debug.Log("Registration failed : " + wsr.message);
            }
        };

        WebService.instance.Login(emailText.text, passwordText.text);
    }

    public void ForgotPassword()
    {
        WebService.instance.onForgotPasswordResponse = (WebServiceResult wsr) => {
            responseText.text = wsr.jsonResponse;

            if (wsr.success)
            {
                Debug.Log("Success : "+ wsr.message);
            }
            else
            {
                Debug.Log("Failed : " + wsr.message);
            }
        };

        WebService.instance.ForgotPassword(emailText.text);
    }
}
