/*
 * Groups a WebRequest with an arbitrary data object and a site URL so they can be passed around as
 * one object.
 */
namespace MainFunctions
{
    class RequestState
    {
        public System.Net.WebRequest Request;
        public object Data;
        public string SiteUrl;

        public RequestState(System.Net.WebRequest request, object data, string siteUrl)
        {
            Request = request;
            Data = data;
            SiteUrl = siteUrl;
        }
    }
}
