using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace SignalClasses {
	public class WebDetails {
		public string SignalName = "";
		public string Broker = "";
		public double InitialDeposit;
		public bool IsDemo;
		public int Subscribers;
		public double MaxDD;
		public int Reviews;
		public DateTime Updated;
		public int SignalIndex;
		public string Currency = "*";
		public double RecoveryFactor;
		public double SharpeRatio;
		public double Price;
		public int Trades;
		public double ProfitFactor;
		public int Leverage;
		public string Author;
		public int WeeksTraded;
		public int TradesPerWeek;
		// doubles are not read correctly if the culture is different than US with a strict
		// "double.Parse" and no number style, so this does a simple replace of "," with "."
		// and parses with a relaxed number style
		private double ToDouble(string str) {
			// The comma is turned into a dot before spaces are removed, so "1 234,56" becomes
			// "1234.56".
			str  = str.Replace(",", ".");
			str = str.Replace(" ", ""); //Needed b/c of thousands seperator
			double d;
			// The TryParse result is ignored; on failure the out value is 0, so unparseable text
			// yields 0.
			double.TryParse(str, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out d);
			return d;
		}
		/// <summary>
		/// On any exception this returns false, and fields set before the failure keep their new
		/// values. The URL comes from the SignalPageUrl app setting, with the index filled into
		/// {0}.
		/// </summary>
		public virtual bool TryParse(int SignalIdx) {
			SignalIndex = SignalIdx;
			Updated = DateTime.UtcNow;
			try {
				using (WebDownload clientdata = new WebDownload(15000)) {
					clientdata.Headers["User-Agent"] = "Mozilla/4.0 (Compatible; Windows NT 5.1; MSIE 6.0) (compatible; MSIE 6.0; Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

					// Pages are UTF-8, so names and authors keep their non-ASCII letters.
					string htmlcode = System.Text.Encoding.UTF8.GetString(clientdata.DownloadData(string.Format(System.Configuration.ConfigurationManager.AppSettings["SignalPageUrl"] ?? "https://www.mql5.com/en/signals/{0}",SignalIndex)));
					// Only "\r\n" pairs are removed, so bare "\n" line breaks stay in the
					// flattened text.
					string flatcode = Regex.Replace(htmlcode, "\r\n", "");

					Match m;
					// These meta tags are searched in the unflattened HTML, where "." does not
					// cross a newline, so the capture stays on one line.
					if (Regex.IsMatch(htmlcode, "<meta itemprop=\"name\" content=\"(.*)\" />")) {
						SignalName = Regex.Match(htmlcode, "<meta itemprop=\"name\" content=\"(.*)\" />").Groups[1].ToString();
					}
					
					
 					if (Regex.IsMatch(htmlcode, "<meta itemprop=\"price\" content=\"(.*)\" />")) {
						Price = ToDouble(Regex.Match(htmlcode, "<meta itemprop=\"price\" content=\"(.*)\" />").Groups[1].ToString());
					}  

					
					m = Regex.Match(flatcode, "Subscribers:[^<]+<span>([0-9.]+)</span>");
					if (m.Success && m.Groups.Count == 2) {
						// The cast truncates, so "12.9" becomes 12.
						Subscribers = (int)ToDouble(m.Groups[1].ToString());
					}
					m = Regex.Match(flatcode, "Profit Factor:[^<]*<span>([0-9.]+)</span>");
					if (m.Success && m.Groups.Count == 2)  {
						ProfitFactor = ToDouble(m.Groups[1].ToString());
					}
					m = Regex.Match(flatcode, "Leverage:[^<]*<span>1:([0-9]+)</span>");
					if (m.Success && m.Groups.Count == 2)  {
						Leverage =  (int)ToDouble(m.Groups[1].ToString());
					}
					
					// The avatar's title attribute is tried first, and the text of a user-profile
					// link is the fallback.
					m = Regex.Match(flatcode, "<img id=\"avatar\" src=\"/i/avatar/[^\"]+\" title=\"([^\"]+)\"");
					if ( m.Success && m.Groups.Count == 2)  {
						Author = m.Groups[1].ToString();
					} else {
						m = Regex.Match(flatcode, "<a href=\"/en/users/[^\"]+\" title=\"[^\"]+\">([^<]+)</a>");
						if ( m.Success && m.Groups.Count == 2)  {
							Author = m.Groups[1].ToString();
						}
					}
					
					m = Regex.Match(flatcode, "Weeks:[^<]*<span>([0-9.]+)</span>");
					if (m.Success && m.Groups.Count == 2) {
						WeeksTraded = (int)ToDouble(m.Groups[1].ToString());
					}			
					
					m = Regex.Match(flatcode, "Trades per week:[^<]*<span>([0-9.]+)</span>");
					if (m.Success && m.Groups.Count == 2) {
						TradesPerWeek = (int)ToDouble(m.Groups[1].ToString());
					}	
									
					m = Regex.Match(flatcode, "Maximum drawdown:[^<]+<span><i class=\"red\">([0-9.]+)%</i>");
					if (m.Success && m.Groups.Count == 2) {
						MaxDD = ToDouble(m.Groups[1].ToString());
					}
					// Group 1 allows spaces for thousands separators: "10 000 USD" backtracks to
					// "10 000" and "USD", giving 10000 and currency USD.
					m = Regex.Match(flatcode, "Initial Deposit:[^<]+<span>([0-9. ]+) ([^<]+)</span>");
					// Second part revealing the currency.
					if (m.Success && m.Groups.Count == 3) {
						InitialDeposit = ToDouble(m.Groups[1].ToString());
						Currency = m.Groups[2].ToString();
					}
					m = Regex.Match(flatcode, "Trading Mode:[^<]+<span>([a-zA-Z.]+)</span>");
					if (m.Success && m.Groups.Count == 2) {
						// Only the exact text "Demo" sets true; any other mode sets false.
						IsDemo = m.Groups[1].ToString().Equals("Demo");
					}
					// The dots match any single character on either side of the count, such as the
					// brackets in "Reviews (3)".
					m = Regex.Match(flatcode, "<span>Reviews..([0-9]+).</span>");
					if (m.Success && m.Groups.Count == 2) {
						Reviews = (int)ToDouble(m.Groups[1].ToString());
					}

					// The class also admits a minus sign, so negative values parse, for example
					// "-0.45".
					m = Regex.Match(flatcode, "Recovery Factor:[^<]+<span>([0-9.-]+)</span>");
					if (m.Success && m.Groups.Count == 2) {
						RecoveryFactor = ToDouble(m.Groups[1].ToString());
					}
					m = Regex.Match(flatcode, "Trades:[^<]+<span>([0-9.-]+)</span>");
					if (m.Success && m.Groups.Count == 2) {
						Trades = (int)ToDouble(m.Groups[1].ToString());
					}
					m = Regex.Match(flatcode, "Sharpe Ratio:[^<]+<span>([0-9.-]+)</span>");
					if (m.Success && m.Groups.Count == 2) {
						SharpeRatio = ToDouble(m.Groups[1].ToString());
					}
					// The broker is the filter value of the first matching signals link, up to the
					// closing quote.
					m = Regex.Match(flatcode, "/signals/[^/]+/[a-zA-Z]+.filter=([^\"]+)");
					if (m.Success && m.Groups.Count == 2) {
						Broker = m.Groups[1].ToString();
					}
				}
			} catch {
				return false;
			}
			// Set again so the stamp reflects when the download and parsing finished.
			Updated = DateTime.UtcNow;
			return true;
		}
	}
}
