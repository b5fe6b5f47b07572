/*
 * Subclasses pick the message url, and the shared Create pairs it with a new presenter and a
 * version-based persistence.
 */
using System;

namespace Pflanzenbau.UserInformation
{
    public abstract class UserInformerFactoryBase
    {
        public abstract UserInformer Create(bool isTestUser);
        protected UserInformer Create(string url)
        {
            var presenter = new UserInformationPresenter();
            var persistence = new UserInformationPersistence(BrabeTia.SharedApp.Version);
            return new UserInformer(url, presenter, persistence);
        }
    }
}
