/*
 * A modal picker: the constructor builds a four-column list with OK and Cancel, and populate adds
 * one row per release in the given order and selects the first. After the dialog closes,
 * selectedIndex gives the row picked, which is also the index into the list passed to populate.
 * MBID is not shown, so that index is the only link back to the release.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lornevik.APIs.APIBase.Forms
{
    /// <summary>A release that the user may choose in SelectReleaseForm</summary>
    public class MusicBrainzReleaseUI
    {
        public string MBID { get; set; }
        public string Title { get; set; }
        public int Year { get; set; }
        public int CDs { get; set; }
        public int Tracks { get; set; }
    }

    /// <summary>
    /// Lets the user choose one of several releases; OK with a row chosen gives its index
    /// </summary>
    public class SelectReleaseForm : Form
    {
        private readonly ListView releaseList = new ListView();

        public SelectReleaseForm()
        {
            Text = "Select the release";
            Width = 520;
            Height = 320;
            StartPosition = FormStartPosition.CenterScreen;

            releaseList.Dock = DockStyle.Fill;
            releaseList.View = View.Details;
            releaseList.FullRowSelect = true;
            releaseList.MultiSelect = false;
            // Keeps the chosen row highlighted when focus moves to the buttons.
            releaseList.HideSelection = false;
            releaseList.Columns.Add("Title", 260);
            releaseList.Columns.Add("Year", 60);
            releaseList.Columns.Add("CDs", 60);
            releaseList.Columns.Add("Tracks", 60);
            // Setting DialogResult on a modal form closes it, so a double click acts like OK with
            // the clicked row selected.
            releaseList.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            // The Fill list goes in before the Bottom panel; WinForms docks the last-added control
            // first, so the panel takes its strip and the list fills the rest.
            Controls.Add(releaseList);
            Controls.Add(buttons);
        }

        public void populate(List<MusicBrainzReleaseUI> releases)
        {
            releaseList.Items.Clear();
            foreach (MusicBrainzReleaseUI release in releases)
            {
                releaseList.Items.Add(new ListViewItem(new[] { release.Title, release.Year.ToString(), release.CDs.ToString(), release.Tracks.ToString() }));
            }
            // Preselecting row 0 means OK without a click returns 0; with no releases nothing is
            // selected and selectedIndex gives -1.
            if (releaseList.Items.Count > 0)
                releaseList.Items[0].Selected = true;
        }

        /// <summary>The index of the chosen release, or -1</summary>
        public int selectedIndex()
        {
            // MultiSelect is off, so at most one index is selected.
            return releaseList.SelectedIndices.Count > 0 ? releaseList.SelectedIndices[0] : -1;
        }
    }
}
