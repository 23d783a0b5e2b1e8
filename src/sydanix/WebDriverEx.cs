/*
 * Extends WebDriver with page helpers. Each one reads the browser control's MSHTML document afresh
 * from webMain, walks doc.all in document order, and picks elements by tag name plus
 * case-insensitive substring tests on their markup or text. Depending on the method, it clicks a
 * link, submits a form, rewrites option texts and returns a string, fills caller-supplied
 * ArrayLists, or reflows the page body into a report file. No state is kept between calls, and
 * most methods bracket their work with WriteCaptureLogMessage entries.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using mshtml;

namespace ObveRo
{
	public class WebDriverEx : WebDriver
	{
		/// <summary>
		/// Looks the name up in doc.all and casts the hit to an input element, so the name is
		/// expected to belong to an input.
		/// </summary>
		private HTMLInputElement GetElement(String ElementName)
		{
			this.WriteCaptureLogMessage("IE Driver method GetElement() accessed", 0);
			HTMLDocument doc = (HTMLDocument)webMain.Document.DomDocument;
			this.WriteCaptureLogMessage("IE Driver method GetElement() complete", 0);
			// The index 0 takes the first element when several share the name.
			return (HTMLInputElement)doc.all.item(ElementName, 0);
		}

		/// <summary>
		/// Submits the form that owns the named input, then calls WaitForPage whether or not a form
		/// was found.
		/// </summary>
		public void SubmitFormThatEditBoxIsIn(String EditboxName) 
		{
			HTMLInputElement edit = GetElement(EditboxName);
			// form is null when the input sits outside any form, and the submit is then skipped.
			IHTMLFormElement form = ((IHTMLInputElement)edit).form;
			if(form != null)
			{
				form.submit();
			}
			WaitForPage();
		}

		/// <summary>
		/// Clicks the first anchor, in document order, whose outerHTML holds either link name and
		/// also either filter, all compared upper-cased. It returns true after the click and false
		/// when no anchor qualifies. For example, &lt;a href="r?id=7"&gt;Report&lt;/a&gt; matches
		/// link name "report" with filter "ID=7". An empty name or filter matches every anchor,
		/// since IndexOf of an empty string is 0.
		/// </summary>
		public bool ClickLinkWithFilters(String sLinkName1, String sLinkName2, String sFilter1, String sFilter2, bool bWait)
		{
			this.WriteCaptureLogMessage("IE Driver method ClickLinkWithFilters() accessed", 0);
			string sOutHTML;

			HTMLDocument doc = (HTMLDocument)webMain.Document.DomDocument;
			IHTMLElementCollection coll = doc.all;
			String sUrl = GetLocationUrl();
			this.WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
			IEnumerator enumCells = coll.GetEnumerator();
			while(enumCells.MoveNext()) 
			{
				IHTMLElement ielem = (IHTMLElement) enumCells.Current;
				if(ielem.tagName.ToUpper().Equals("A"))
				{
					// Logged once per anchor examined, so long pages produce many entries.
					this.WriteCaptureLogMessage("Searching for link '" + sLinkName1 + "' or '" + sLinkName2 + "' that contain the filters '" + sFilter1 + "' or '" + sFilter2 + "'", 0);
					sOutHTML = ielem.outerHTML;
					if(sOutHTML.ToUpper().IndexOf(sLinkName1.ToUpper())>=0 
						|| sOutHTML.ToUpper().IndexOf(sLinkName2.ToUpper())>=0)
					{
						if(sOutHTML.ToUpper().IndexOf(sFilter1.ToUpper())>=0 
							|| sOutHTML.ToUpper().IndexOf(sFilter2.ToUpper())>=0)
						{
							this.WriteCaptureLogMessage("Link found, clicking link '" + sLinkName1 + "' or '" + sLinkName2 + "'", 0);
							// Blocks the calling thread for three seconds before the click.
							System.Threading.Thread.Sleep(3000);
							ielem.click();
							this.WriteCaptureLogMessage("IE Driver method ClickLinkWithFilters() complete", 0);
							return true;
						}
					}
				}
			}
			this.WriteCaptureLogMessage("Link '" + sLinkName1 + "' or '" + sLinkName2 + "' not found", 0);
			this.WriteCaptureLogMessage("IE Driver method ClickLinkWithFilters() complete", 0);
			return false; 
		}

		/// <summary>
		/// Finds the selected option of the named drop box, then keeps walking doc.all with the
		/// same enumerator, so it sees that box's following options and anything after them. The
		/// first later option whose text contains sSelectValue has its text copied onto the
		/// selected option, and that text is returned. Options passed on the way are blanked.
		/// Example: with options Ohio (selected), Texas and Utah and value "ut", Texas is blanked,
		/// the selected option becomes Utah, and "Utah" is returned.
		/// </summary>
		public String SetDropBoxReturnValueAlternate(String sDropBoxName, String sSelectValue)
		{
			this.WriteCaptureLogMessage("Web Driver method SetDropBoxReturnValueAlternate() accessed", 0);

			HTMLDocument doc = (HTMLDocument)webMain.Document.DomDocument;
			IHTMLElementCollection coll = doc.all;
			IEnumerator enumCells = coll.GetEnumerator();
			while(enumCells.MoveNext()) 
			{
				IHTMLElement ielem = enumCells.Current as IHTMLElement;
				if(ielem.tagName.ToUpper().Equals("OPTION"))
				{
					// Substring test on the upper-cased markup, so SELECTED anywhere in the
					// option's HTML counts.
					if(ielem.outerHTML.ToUpper().IndexOf("SELECTED")>0)
					{
						// The box is matched by substring, so a name such as "state" also matches
						// a parent whose markup contains "statement".
						if(ielem.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper())>0)
						{
							while(enumCells.MoveNext()) 
							{
								IHTMLElement ielem2 = enumCells.Current as IHTMLElement;
								// When a select option is found, check its child options to see if they are a match for the selected option that's been specified in the test for this script
								if(ielem2.tagName.ToUpper().Equals("OPTION") && ielem2.innerText != null && ielem2.outerText != null)
								{
									if(ielem2.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper())>=0 
										|| ielem2.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper())>=0)
									{

										this.WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
										this.WriteCaptureLogMessage("Web Driver method SelectDropBoxReturnValueAlternate() complete", 0);
										// Rewrites the originally selected option with the matched
										// text before returning it.
										ielem.innerText = ielem2.innerText;
										ielem.outerText = ielem2.outerText;
										return ielem2.outerText;
									}
									else 
									if(ielem2.innerText.Trim().Length == 0 && ielem2.outerText.Trim().Length == 0)
									{
										this.WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
										this.WriteCaptureLogMessage("Web Driver method SetDropBoxReturnValueAlternate() complete", 0);
										return "";
									}
									else
									{
										ielem2.innerText = "";
										ielem2.outerText = "";
									}
								}
								else
								if(ielem2.tagName.ToUpper().Equals("OPTION") && ielem2.innerText == null && ielem2.outerText == null)
								{
									// Reached only when both texts are null; an option with one
									// null and one set falls through both branches, and the scan
									// moves on.
									this.WriteCaptureLogMessage("There are no options to choose from for drop box '" + sDropBoxName + "', using default", 0);
									this.WriteCaptureLogMessage("Web Driver method SetDropBoxReturnValueAlternate() complete", 0);
									return "";
								}
							} // end while
						} // end if
					} // end if html contains 'selected'
				} 
			}
			// Reached when no selected option belongs to the named box or the forward scan ends
			// without a match or blank option.
			this.WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
			this.WriteCaptureLogMessage("Web Driver method SetDropBoxReturnValueAlternate() complete", 0);
			return "";
		}

		/// <summary>
		/// Looks among the selected options of the named box for one whose text contains
		/// sSelectedValue and both filters, all three required, and returns its innerHTML. A
		/// selected option that fails the test has its outerText cleared, and the scan goes on.
		/// After a full pass that ends with the box found, the document is read again and
		/// rescanned. nSelectFound stays -1, so the outer loop ends only by a return or by the
		/// break after a pass that did not find the box or met an empty-text option.
		/// </summary>
		public String SetDropBoxWithFiltersSelrebex(String sDropBoxName, String sSelectedValue, String sFilter1, String sFilter2, bool bWait)
		{
			this.WriteCaptureLogMessage("IE Driver method SetDropBoxWithFilters() accessed", 0);
			int nSelectFound = -1;
			bool dropBoxFound = false;
			while(nSelectFound == -1)
			{
				HTMLDocument doc = (HTMLDocument)webMain.Document.DomDocument;
				IHTMLElementCollection coll = doc.all;
				dropBoxFound = false;
				IEnumerator enumCells2 = coll.GetEnumerator();
				while(enumCells2.MoveNext()) 
				{
					IHTMLElement ielem = (IHTMLElement) enumCells2.Current;
					if(ielem.tagName.ToUpper().Equals("OPTION"))
					{
						// The leading space requires SELECTED to follow other markup, such as the
						// tag name or another attribute.
						if(ielem.outerHTML.ToUpper().IndexOf(" SELECTED")>0)
						{
							if(ielem.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper())>0)
							{
								dropBoxFound = true;
								this.WriteCaptureLogMessage("Found drop box '" + sDropBoxName + "'", 0);
										// Example: with value "Plan" and filters "A" and "B",
										// option text "Plan AB" matches, while "Plan A" fails and
										// is cleared.
										if(ielem.innerText != null && ielem.innerText.Trim().ToUpper().IndexOf(sSelectedValue.Trim().ToUpper())>=0 
										&& ielem.innerText.Trim().ToUpper().IndexOf(sFilter1.Trim().ToUpper())>=0
										&& ielem.innerText.Trim().ToUpper().IndexOf(sFilter2.Trim().ToUpper())>=0)
									{
										this.WriteCaptureLogMessage("Found option '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0);
										this.WriteCaptureLogMessage("IE Driver method SetDropBoxWithFilters() complete", 0);
										return ielem.innerHTML;
									}
									else
									if(ielem.innerText == null || ielem.innerText.Trim().Length == 0)
									{
										dropBoxFound = false;
										break;
									}
									else
									{
										ielem.outerText = "";
									}
							}
						}
					}
				} // End while
				if(!dropBoxFound) break;
			} // End while searching for SELECT element

			if(dropBoxFound)
			{
					this.WriteCaptureLogMessage("Could not find options '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0);
			}
			else
			{
					this.WriteCaptureLogMessage("Could not find options '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0);
			}
			this.WriteCaptureLogMessage("IE Driver method SetDropBoxWithFilters() complete", 0);
			return ""; 
		}

		/// <summary>
		/// Reflows the page body's innerText into a report file. The text is split on single
		/// spaces, each word is written back followed by a space, and line breaks or tabs are
		/// inserted around fixed label words. Because only spaces split, line breaks stay inside
		/// words and runs of spaces yield empty words.
		/// </summary>
		public void CreateSelrebexRejectionReportFromDocument(String FilePathName)
		{
			this.WriteCaptureLogMessage("IE Driver method CreateSelrebexRejectionReportFromDocument() accessed", 0);

			HTMLDocument doc = (HTMLDocument)webMain.Document.DomDocument;
			String entireText = doc.body.innerText;
			System.Text.StringBuilder outputText = new System.Text.StringBuilder("");
			char[] delimiterChars = { ' ' };

			String[] words = entireText.Split(delimiterChars);
			String prevWord;
			String thisWord;
			String nextWord;

			for (int nWordNumber = 0; nWordNumber < words.Length; nWordNumber++)
			{
				prevWord = "";
				thisWord = words[nWordNumber];
				nextWord = "";
				if (nWordNumber > 0) { prevWord = words[nWordNumber - 1]; }
				if (nWordNumber < words.Length - 1) { nextWord = words[nWordNumber + 1]; }
				// Two line breaks start a new block before PROVIDER# or the phrase Total Input.
				if (thisWord.Equals("PROVIDER#") || (thisWord.Equals("Total") && nextWord.Equals("Input")))
				{
					outputText.Append("\r\n");
					outputText.Append("\r\n");
				}
				// Each pair is a two-word label, since && binds tighter than ||; one line break
				// goes before its first word.
				if (thisWord.Equals("Trading") && nextWord.Equals("Partner#")
					|| thisWord.Equals("Tax") && nextWord.Equals("ID")
					|| thisWord.Equals("Interchange") && nextWord.Equals("Control#")
					|| thisWord.Equals("File") && nextWord.Equals("Name:")
					|| thisWord.Equals("Total") && nextWord.Equals("Charges:")
					|| thisWord.Equals("Total") && nextWord.Equals("Output")
					|| thisWord.Equals("Total") && nextWord.Equals("Rejects:")
					|| thisWord.Equals("Patient") && nextWord.Equals("Account#")
					|| thisWord.Equals("Error") && nextWord.Equals("Code")
					)
				{
					outputText.Append("\r\n");
				}
				outputText.Append(thisWord);
				outputText.Append(" ");
				if (prevWord.Equals("Patient") && thisWord.Equals("Account#")
					|| prevWord.Equals("Error") && thisWord.Equals("Code"))
				{
					outputText.Append("\t");
				}
				if (prevWord.Equals("Name") && thisWord.Equals("DOB"))
				{
					outputText.Append("\t\t");
				}
				if (prevWord.Equals("Patient") && thisWord.Equals("Name"))
				{
					outputText.Append("\t\t\t");
				}
				// Weird Condition for member number and code
				if (prevWord.Equals("DOB") && thisWord.Equals("Member#"))
				{
					// Once Member# follows DOB, the next five words are written as a data row on a
					// new line, separated by tabs. If fewer than five words follow, the array
					// index throws IndexOutOfRangeException.
					outputText.Append("\r\n");
					outputText.Append(words[nWordNumber + 1]);//dob
					outputText.Append("\t\t\t");
					outputText.Append(words[nWordNumber + 2]);//member#
					outputText.Append(" ");
					outputText.Append(words[nWordNumber + 3]);
					// Example: parts of 4 and 10 characters total 14, giving three tabs; 4 and 11
					// total 15, giving two, so wider values get fewer tabs.
					if (words[nWordNumber + 2].Length + words[nWordNumber + 3].Length > 14)
					{
						outputText.Append("\t\t");
					}
					else
					{
						outputText.Append("\t\t\t");
					}
					outputText.Append(words[nWordNumber + 4]);//error code
					outputText.Append("\t");
					outputText.Append(words[nWordNumber + 5]);
					// Skips the five words already written; with the loop's own increment, the
					// next word handled is the sixth after Member#.
					nWordNumber = nWordNumber + 5;
				}
				// Weird condition for messages
				if (prevWord.Equals("Error") && thisWord.Equals("Message"))
				{
					// After Error Message, the next two words go on a new line separated by two
					// tabs and are then skipped; two following words are required.
					outputText.Append("\r\n");
					outputText.Append(words[nWordNumber + 1]);//messages
					outputText.Append("\t\t");
					outputText.Append(words[nWordNumber + 2]);
					nWordNumber = nWordNumber + 2;
				}
			}
			// The file is opened only after the loop, so a failure during reflow leaves any
			// existing file untouched. StreamWriter with a path overwrites an existing file.
			System.IO.StreamWriter file = new System.IO.StreamWriter(FilePathName);
			file.Write(outputText);
			file.Close();
			this.WriteCaptureLogMessage("IE Driver method CreateSelrebexRejectionReportFromDocument() complete", 0);
		}

		/// <summary>
		/// Collects the text of links whose innerHTML contains any of alFileTypes but not
		/// sExcludeType, provided a later table cell contains any of alRange. Since elements come
		/// in document order, a link's flag applies to the cells that follow it, such as the rest
		/// of its row, until the next anchor resets it. An empty sExcludeType excludes every link,
		/// because IndexOf of an empty string is 0, not below 0. Null list entries are skipped.
		/// </summary>
		public void GetFileNamesByTableAndRange(ArrayList alFileNames, ArrayList alFileTypes, ArrayList alRange, String sExcludeType)
		{
			HTMLDocument doc = (HTMLDocument)webMain.Document.DomDocument;
			IHTMLElementCollection coll = doc.all;
			IEnumerator enumCells = coll.GetEnumerator();
			bool bFileType = false;
			String sOutInnerHTML = "";
			String sOutInnerText = "";
			String sCellInnerHTML = "";
			while(enumCells.MoveNext()) 
			{
				IHTMLElement ielem = (IHTMLElement) enumCells.Current;
				if(ielem.tagName.ToUpper().Equals("A"))
				{
					bFileType = false;
					sOutInnerHTML = ielem.innerHTML;
					sOutInnerText = ielem.innerText;
					foreach (String sFileType in alFileTypes)
					{
						if(sFileType != null)
						{
							if(sOutInnerHTML.ToUpper().IndexOf(sFileType.ToUpper()) >= 0)
							{
								if(sOutInnerHTML.ToUpper().IndexOf(sExcludeType.ToUpper()) < 0)
								{
									bFileType = true;
								}
							}
						}
					}
				}
				if(ielem.tagName.ToUpper().Equals("TD"))
				{
					if(bFileType)
					{
						sCellInnerHTML = ielem.innerHTML;
						foreach (String sRange in alRange)
						{
							if(sRange != null)
							{
								if(sCellInnerHTML.ToUpper().IndexOf(sRange.ToUpper()) >= 0)
								{
									// After a hit, the saved link text and HTML are cleared while
									// bFileType stays set.
									alFileNames.Add(sOutInnerText);
									sOutInnerHTML = "";
									sOutInnerText = "";
									sCellInnerHTML = "";
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds the innerHTML of each bold element whose outerHTML contains a file type past
		/// position 0 and contains neither ExcludeLabel nor ExcludeType. The test runs once per
		/// file type, so an element matching two types is added twice. Empty exclude strings
		/// exclude everything, because IndexOf of an empty string is 0.
		/// </summary>
		public void GetFilteredFileNamesByBoldText(ArrayList alFileNames, ArrayList alFileTypes, String ExcludeLabel, String ExcludeType)
		{
			HTMLDocument doc = (HTMLDocument)webMain.Document.DomDocument;
			IHTMLElementCollection coll = doc.all;
			IEnumerator enumCells = coll.GetEnumerator();
			while(enumCells.MoveNext()) 
			{
				IHTMLElement ielem = (IHTMLElement) enumCells.Current;
				if(ielem.tagName.ToUpper().Equals("B"))
				{
					String sOutInnerHTML = ielem.outerHTML;
					foreach (String sFileType in alFileTypes)
					{
						if(sFileType != null)
						{
							// Using > 0 works here because outerHTML opens with the <B> tag, so a
							// type can sit at index 0 only if it begins with "<".
							if(sOutInnerHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0
								&& sOutInnerHTML.ToUpper().IndexOf(ExcludeLabel.ToUpper()) < 0
								&& sOutInnerHTML.ToUpper().IndexOf(ExcludeType.ToUpper()) < 0)
							{
								alFileNames.Add(ielem.innerHTML);
							}
						}
					}
				}
				}
		}

		/// <summary>
		/// Adds nothing; the parameterless base WebDriver constructor runs implicitly.
		/// </summary>
		public WebDriverEx()
		{
		}
	}
}
