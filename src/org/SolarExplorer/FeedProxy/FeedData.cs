namespace org.SolarExplorer.FeedProxy {
	
	/// <summary>
	/// One item of the news feed.
	/// </summary>
	public class FeedData {
		
		public string title;
		public string description;
		public string link;
		
		public FeedData (string title, string description, string link) {
			this.title = title;
			this.description = description;
			this.link = link;
		}
	}
}
