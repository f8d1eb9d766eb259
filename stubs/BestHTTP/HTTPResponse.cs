// Stand-in for the BestHTTP plug-in's response: the status code and body of a finished request.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; private set; }

        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get { return Encoding.UTF8.GetString(Data); }
        }

        /// <summary>
        /// True for a 2xx or 304 status, as in the plug-in.
        /// </summary>
        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }
    }
}
