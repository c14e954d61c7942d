// Stand-in for the Facebook library that FacebookModelLoader downloads from the Facebook-settings
// service and loads. Sign-in and sharing are not rebuilt: no one is ever signed in, and sharing fails.
using System;
using System.Collections.Generic;

using Facebook.Interfaces;

namespace Facebook
{
    public class FacebookModel : IFacebookModel
    {
        private const string NOT_AVAILABLE = "Facebook sign-in and sharing are not available in this build.";

        private class FailedResult : IFacebookAsyncResult
        {
            public Exception Error { get; set; }
        }

        public string AuthorizationError { get; private set; }

        public Uri GetLoginUri(string appId, string appSecret, List<string> permissions)
        {
            return new Uri("about:blank");
        }

        public Uri GetLogoutUri()
        {
            return new Uri("about:blank");
        }

        public bool ValidateLogin(Uri redirectUri)
        {
            AuthorizationError = NOT_AVAILABLE;
            return false;
        }

        public IDictionary<string, object> GetUserInfo()
        {
            return null;
        }

        public string DoFindAlbumOrCreate(string albumId, string albumName, string description)
        {
            return null;
        }

        public void SharePhotoAsync(byte[] photo, string fileName, string caption, string albumId, Action<IFacebookAsyncResult> callback)
        {
            callback(new FailedResult { Error = new InvalidOperationException(NOT_AVAILABLE) });
        }
    }
}
