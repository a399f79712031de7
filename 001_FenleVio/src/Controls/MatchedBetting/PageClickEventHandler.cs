using System;


namespace FenleVio.Controls.MatchedBetting
{
	/// <summary>
	/// Used to carry pagination parameters forward 
	/// </summary>
	public class PageClickEventHandler:EventArgs
	{
		private int __Page;
		public int SelectedPage
		{
			get{return this.__Page;}
		}
		/// <summary>
		/// The chosen page is fixed at construction; SelectedPage is read-only.
		/// </summary>
		public PageClickEventHandler(int Page)
		{
			__Page=Page;
		}
	}
}
