using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Collects the photos on a person's Facebook photo pages and hands them to the Cropper, one
    /// at a time, to be cropped and added to the person.
    /// </summary>
    public class PhotoScraper : BaseScraper
    {
        private Queue<string> _photoURLs = new Queue<string>();

        protected override void AddScrapeURLs()
        {
            _scrapeURLs.Enqueue("http://www.facebook.com/photo_search.php?id=" + _profileID);
            _scrapeURLs.Enqueue("http://www.facebook.com/photos.php?id=" + _profileID);
        }

        // Every picture on Facebook's image servers found in the page, each once.
        protected override bool ParsePageData(string parseString)
        {
            foreach (Match match in Regex.Matches(parseString, @"https?://[^""'\s>]*fbcdn[^""'\s>]*\.jpg"))
            {
                string url = match.Value.Replace("&amp;", "&");
                if (_photoURLs.Contains(url))
                    continue;
                _photoURLs.Enqueue(url);
                AddToDisplayList(url);
            }
            return true;
        }

        protected override void Action_Done()
        {
            if (_photoURLs.Count == 0)
                return;
            Cropper cropper = new Cropper();
            cropper.StartPosition = FormStartPosition.CenterParent;
            cropper.SetPerson(_person);
            cropper.SetImageQueue(_photoURLs, ImageSourceType.WEB);
            // A queue whose pictures all failed has already closed (and so disposed) the cropper.
            if (!cropper.IsDisposed)
                cropper.ShowDialog();
        }
    }
}
