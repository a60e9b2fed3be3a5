 using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GoogleImagePlugin
{
	/// <summary>
	/// A QueryInfo instance contains classes common to all web searches.
	/// Sub-classes implement methods related to searching of a specific http resource type.
	/// </summary>
	abstract class QueryInfo
	{
		//
		// Fields
		//
		public List<String> AllWords = new List<string>();
		public List<String> OrWords = new List<string>();
		public List<String> NotWords = new List<string>();

		public string Domain { get; set; }

		/// <summary>
		/// Callers get an empty string rather than null when no domain is set.
		/// </summary>
		protected string GetDomain()
		{
			if (Domain == null)
				return "";

			return Domain;
		}

		/// <summary>
		/// Returns a space-separated string of the list.
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		protected string GetWords(List<string> list)
		{
			// Every item, including the last, is followed by a space, so ["a","b"] gives "a b ";
			// an empty list gives "".
			StringBuilder sb = new StringBuilder();
			foreach(string item in list)
			{
				sb.AppendFormat("{0} ", item);
			}
			return sb.ToString();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("All:         ");
			foreach(string word in AllWords)
			{
				// Each word keeps a trailing ", ", the last one included.
				sb.AppendFormat("{0}, ", word);
			}
			sb.Append("\n");

			sb.Append("Or:          ");
			foreach(string word in OrWords)
			{
				sb.AppendFormat("{0}, ", word);
			}
			sb.Append("\n");

			sb.Append("Not:         ");
			foreach(string word in NotWords)
			{
				sb.AppendFormat("{0}, ", word);
			}
			sb.Append("\n");

			sb.AppendFormat("Domain:      {0}\n", Domain);

			return sb.ToString();
		}

		public abstract string GetUrl(int start);
	}
}
