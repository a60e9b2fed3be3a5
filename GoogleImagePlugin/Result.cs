using System;

namespace GoogleImagePlugin
{
	/// <summary>
	/// Results represent items shown on the search result page.
	/// </summary>
	public abstract class Result
	{
		//
		// Properties
		//
		public int Rank { get; internal set; }
		/// <summary>
		/// Setters are internal, so only this assembly fills in a result's values.
		/// </summary>
		public Uri Url  { get; internal set; }
		public string Domain { get; internal set; }
		public string Description { get; internal set; }
	}
}
