using System;
using System.Xml;

namespace ObveRo
{
    /// <summary>
    /// Opens the page given as the first argument, prints its name and URL and writes its text to the file given as the second.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            XmlTextWriter XmlCaptureWriter = new XmlTextWriter(Console.Error);
            IeDriver ieDriver = new IeDriver();
            ieDriver.InitializeCaptureLog(XmlCaptureWriter);
            ieDriver.NavigateToUrl(args[0], true);
            Console.WriteLine(ieDriver.GetLocationName());
            Console.WriteLine(ieDriver.GetLocationUrl());
            ieDriver.CreateTextFileFromDocument(args[1]);
            ieDriver.Quit();
        }
    }
}
