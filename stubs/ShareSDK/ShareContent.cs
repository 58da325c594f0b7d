// Stand-in for ShareSDK's ShareContent and ContentType (cn.sharesdk.unity3d): the share parameters.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public class ContentType
    {
        public const int Auto = 0;
        public const int Text = 1;
        public const int Image = 2;
        public const int Webpage = 4;
    }

    public class ShareContent
    {
        private readonly Hashtable _params = new Hashtable();

        public void SetText(string s)
        {
            _params["text"] = s;
        }

        public void SetTitle(string s)
        {
            _params["title"] = s;
        }

        public void SetDesc(string s)
        {
            _params["desc"] = s;
        }

        public void SetUrl(string s)
        {
            _params["url"] = s;
        }

        public void SetTitleUrl(string s)
        {
            _params["titleUrl"] = s;
        }

        public void SetSiteUrl(string s)
        {
            _params["siteUrl"] = s;
        }

        public void SetImagePath(string s)
        {
            _params["imagePath"] = s;
        }

        public void SetImageUrl(string s)
        {
            _params["imageUrl"] = s;
        }

        public void SetThumbImageUrl(string s)
        {
            _params["thumbImageUrl"] = s;
        }

        public void SetObjectID(string s)
        {
            _params["objectID"] = s;
        }

        public void SetShareType(int t)
        {
            _params["type"] = t;
        }

        public object Get(string key)
        {
            return _params[key];
        }
    }
}
