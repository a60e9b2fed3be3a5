/*
 * Builds an image-search request URL from the inherited word lists and domain plus the size,
 * format and color filters, downloads the JSON reply, and turns each result into a GoogleImage.
 * grabData drives the path: GetUrl maps each enum to its parameter text, the response is parsed,
 * and CreateResult fills one GoogleImage per result token. resultList is never cleared, so
 * repeated grabData calls add to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;


namespace GoogleImagePlugin
{
	/// <summary>
	///	This class constructs a google search query in REST format,
	///	makes the web request and stores the response into a List<GoogleImage>
	/// </summary>
	class GoogleImageSearch : QueryInfo
	{
		//
		// Constants
		//
		internal const string SEARCH_URL = "http://ajax.googleapis.com/ajax/services/search/images";
		/// <summary>
		/// Callers multiply a page number by this to get the start offset passed to grabData.
		/// </summary>
		internal const int ITEM_PER_PG = 8;

		//
		// Fields
		//
		public ImageSize  Size { get; set; }
		public ImageFormat Format { get; set; }
		public ImageColor Color { get; set; }
		private int searchPosition = 1;

		// results container
		public List<GoogleImage> resultList = new List<GoogleImage>();

		/*
		 * Converts types to their expected string values.
		 */
		#region Query Constructor
		private string GetImageSize()
		{
			// Any and any unlisted value give an empty string, which leaves imgsz blank in the
			// URL; Medium sends several sizes joined by '|'.
			switch(Size)
			{
				case ImageSize.Any:
					return "";
				case ImageSize.Large:
					return "xxlarge";
				case ImageSize.Medium:
					return "small|medium|large|xlarge";
				case ImageSize.Small:
					return "icon";
				default: 
					return "";
			}
		}
		private string GetImageColor()
		{
			switch(Color)
			{
				case ImageColor.Any:
					return "";
				case ImageColor.BlackWhite:
					return "mono";
				case ImageColor.Color:
					return "color";
				case ImageColor.Greyscale:
					return "gray";
				default:
					return "";
			}
		}
		private string GetImageFormat()
		{
			switch(Format)
			{
				case ImageFormat.Any:
					return "";
				case ImageFormat.GIF:
					return "gif";
				case ImageFormat.JPG:
					return "jpg";
				case ImageFormat.PNG:
					return "png";
				default:
					return "";
			}
		}
		#endregion
		
		public override string GetUrl(int start)
		{
			// Example: AllWords ["cat"], no domain, all filters Any, start 8 gives q=cat+
			// (GetWords leaves a trailing space, encoded as '+'), blank imgsz, as_filetype, imgc
			// and as_sitesearch, and start=8.
			string urlFormat = "{0}?v=1.0&rsz=large&q={1}&imgsz={2}&as_filetype={3}&imgc={4}&as_sitesearch={5}&start={6}";
			return string.Format(urlFormat, 
				SEARCH_URL,
				HttpUtility.UrlEncode(GetWords(AllWords)),
				GetImageSize(),
				GetImageFormat(),
				GetImageColor(),
				HttpUtility.UrlEncode(GetDomain()),
				start);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(base.ToString());

			sb.AppendFormat("Image Size:  {0}\n", Size);
			sb.AppendFormat("Image Format:{0}\n", Format);
			sb.AppendFormat("Image Color: {0}\n", Color);

			return sb.ToString();
		}

        private static string EncodeDescription(string desc)
        {
            // The backslashes are doubled, so these patterns match literal backslash sequences in
            // the text, not control characters.
            return desc.Replace("\\x3cb\\x3e", "").Replace("\\x3c/b\\x3e", "");
        }
 
        /// <summary>
        /// Creates a Google Image Object from stored data passed from Google
        /// </summary>
        protected GoogleImage CreateResult(JToken result)
        {
            GoogleImage img = new GoogleImage();
			img.Url = new Uri(result["url"].Value<string>());
			img.Domain = result["visibleUrl"].Value<string>();
			img.Width = result["width"].Value<int>();
			img.Height = result["height"].Value<int>();
			img.ThumbnailWidth = result["tbWidth"].Value<int>();
			img.ThumbnailHeight = result["tbHeight"].Value<int>();
			img.Description = EncodeDescription (result["contentNoFormatting"].Value<string>());
			// Color and Size come from this search's settings, not from the result.
			img.Color = Color;
			img.Size = Size;
			img.ThumbnailURL = result["tbUrl"].Value<string>();

			try
			{
				string url = result["url"].Value<string>();
				// Uses the text after the URL's last dot, upper-cased: a URL ending in .png
				// becomes PNG, while an extension such as jpeg matches no member, Enum.Parse
				// throws, and the catch falls back to Any.
				img.Format = (ImageFormat) Enum.Parse(typeof(ImageFormat), url.Substring(url.LastIndexOf(".") + 1).ToUpper());
			}
			catch(Exception)
			{
				img.Format = ImageFormat.Any;
			}

            return img;
        }

		/// <summary>
		/// Create a web request and grabs the data from Google's REST
		/// and adds a GoogleImage object per result to the result list
		/// This may take some time with multiple streaming objects
		/// </summary>
		public void grabData(int startPosition)
		{
			searchPosition = startPosition;
			string query = GetUrl(searchPosition);
			WebRequest request = WebRequest.Create(query);
			WebResponse response = request.GetResponse();
    
			string jsonArray = null;
			using (var reader = new StreamReader(response.GetResponseStream()))
			{
				jsonArray = reader.ReadToEnd();
			}
    
			GoogleImage image;
			int currentRank = 1;

		    var obj = JsonConvert.DeserializeObject(jsonArray) as JObject;
		    // When responseData is JSON null, nothing is added and resultList stays as it was.
		    if (obj["responseData"].Type == JTokenType.Null)
		        return;
		    var ll = from p in obj["responseData"]["results"].Children()
				     select p;
    
		    foreach( JToken result in ll)
		    {
				image = CreateResult(result);
				// Ranks count from startPosition + 1: with start 8 the results get ranks 9, 10 and
				// so on, in response order.
				image.Rank = searchPosition + (currentRank++);
				resultList.Add(image);
		    }
		}
	}
}
