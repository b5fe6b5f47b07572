/*
 * Shows a received user message as an alert on the UI thread. With a close button the alert is
 * shown once and either closes or opens the link. Without a close button the alert is shown again
 * after every dismissal, so the returned task never completes.
 */
using BrabeTia;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pflanzenbau.UserInformation
{
    public class UserInformationPresenter : IUserInformationPresenter
    {
        public void HandleCloseButtonTap()
        {
            //This presenter cannot store user information
        }

        public void HandleLinkButtonTap(string url)
        {
            // Only mobile builds open the link; on other platforms the tap does nothing.
            if (We.Are.Mobile)
                Device.OpenUri(new Uri(url));
        }

        public async Task Inform(UserInformation information)
        {
            // The dialog is run on the UI thread, and the returned task finishes only when the
            // dialog flow does.
            await UIThread.Run(async () => await InformOnMainThread(information));
        }

        async Task InformOnMainThread(UserInformation information)
        {
            if (information.CloseBtnVisible)
            {
                if (information.ShowLinkBtn)
                {
                    // The code takes a true result as the close button and any other answer as the
                    // link button.
                    bool closeConfirmed = await SharedApp.Screen.ShowAlertMessage(information.Title, information.Message, information.CloseBtnTitle, information.LinkBtnTitle).Confirmed();
                    if (closeConfirmed)
                        HandleCloseButtonTap();
                    else
                        HandleLinkButtonTap(information.LinkBtnUrl);
                }
                else
                {
                    await SharedApp.Screen.ShowAlertMessage(information.Title, information.Message, information.CloseBtnTitle).Confirmed();
                    HandleCloseButtonTap();
                }
            }
            else
            {
                // This loop has no exit, so on this path the user cannot get past the message.
                do
                    if (information.ShowLinkBtn)
                    {
                        await SharedApp.Screen.ShowAlertMessage(information.Title, information.Message, information.LinkBtnTitle).Confirmed();
                        HandleLinkButtonTap(information.LinkBtnUrl);
                    }
                    else
                    {
                        await SharedApp.Screen.ShowAlertMessage(information.Title, information.Message).Confirmed();
                    }
                while (true);
            }
        }
    }
}
