/*
 * Builds the message url for the platform and user type: mobile uses the message host with a test
 * or live folder, and other platforms use the local host. The file name has the form
 * userMessage_<android|ios|test>_<app version>.json, so an Android test user gets
 * .../cropapp-test/userMessage_android_<version>.json.
 */
using System;
using BrabeTia;

namespace Pflanzenbau.UserInformation
{
    public class UserInformerFactory : UserInformerFactoryBase
    {
        public static string MessageHost = "https://messages.backend.example", LocalMessageHost = "http://127.0.0.1";
        public override UserInformer Create(bool isTestUser)
        {
            string url;
            if (We.Are.Mobile)
            { 
                if (isTestUser)
                    url = MessageHost + "/cropapp-test/";
                else
                    url = MessageHost + "/cropapp/";
            }
            else
            {
                url = LocalMessageHost + "/UserMessage/";
            }

            var filename = "userMessage";
            filename += "_";
            if (We.Are.Android) filename += "android";
            else if (We.Are.iOS) filename += "ios";
            else filename += "test";

            filename += "_";
            filename += SharedApp.Version;

            filename += ".json";

            url += filename;

            // Calls the base class overload, which wires up a presenter and a persistence for this
            // url.
            return Create(url);
        }
    }
}
