/*
 * Presents user information asynchronously and handles its close and link button taps.
 */
using System.Threading.Tasks;

namespace Pflanzenbau.UserInformation
{
    public interface IUserInformationPresenter
    {
        Task Inform(UserInformation information);

        void HandleCloseButtonTap();

        void HandleLinkButtonTap(string url);
    }
}
