/*
 * Makes WebClient requests ask for gzip and unpack gzip responses automatically, by adjusting each
 * HttpWebRequest before it is sent.
 */
using System;
using System.Net;

namespace ManagementBase.Backends
{
	public class GzipWebClient : WebClient
	{
		protected override WebRequest GetWebRequest(Uri address)
		{

			var request = base.GetWebRequest(address) as HttpWebRequest;
			request.AutomaticDecompression = DecompressionMethods.GZip; // Magic line !!!
			request.Headers[HttpRequestHeader.AcceptEncoding] = "gzip";
			return request;
		}
	}
}
