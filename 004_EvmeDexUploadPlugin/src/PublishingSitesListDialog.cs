/*
 * Shows the upload sites from a shared ContextMenuList in a sorted list box, and lets the user
 * add, edit or delete them through EditPublishingSiteDialog. Every change goes first to the
 * ContextMenuList and then to the list box, at the position the list reports. The size of the site
 * dialog is kept in fields and saved through HelperClass, so the next Add or Edit reopens it at
 * the same size. Its position is kept only while this form exists. A timer blocks list key
 * handling for 250 ms after an edit, and the Edit and Delete buttons are enabled only while the
 * list has rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.Timers;

namespace EvmeDex.UploadPlugin
{
   internal class PublishingSitesListDialog : System.Windows.Forms.Form
   {

      #region member variables
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.ListBox SitesListBox;
      private System.Windows.Forms.Button EditButton;
      private System.Windows.Forms.Button DeleteButton;
      private System.Windows.Forms.Button AddButton;
      private System.Windows.Forms.Button CloseButton;
      private System.Windows.Forms.ToolTip PublishSiteToolTip;

      /// <summary>
      /// -1 means no site dialog has been shown yet, so Add and Edit center that dialog instead of
      /// placing it here.
      /// </summary>
      private System.Drawing.Point _siteDlgLocation = new System.Drawing.Point(-1,-1);
      /// <summary>
      /// -1 until saved dimensions are loaded or a site dialog has closed; while either value is
      /// -1, the site dialog keeps its own size.
      /// </summary>
      private int _siteDlgWidth = -1;
      private int _siteDlgHeight = -1;
      /// <summary>
      /// Belongs to the caller and is changed in place by add, modify and delete, so the caller
      /// sees the edits after this dialog closes.
      /// </summary>
      private ContextMenuList _contextMenuEntries;
      /// <summary>
      /// Entry under the mouse at the last hover, used so that hovering the same entry again does
      /// nothing.
      /// </summary>
      private ContextMenuEntry _displayedEntry;
      private System.Timers.Timer _timer = new System.Timers.Timer();
      /// <summary>
      /// True from the end of an edit until the timer fires; while set, OnKeyUp ignores every key.
      /// </summary>
      private bool _timerIgnoringKeyStrokes;

      #endregion
      #region member_methods
      internal PublishingSitesListDialog( ContextMenuList contextMenuList )
      {
         // The designer controls must exist before InitList fills SitesListBox.
         InitializeComponent();
         _contextMenuEntries = contextMenuList;

         InitList();

         // Edit and Delete need a selected row, so they start disabled when the list is empty.
         DeleteButton.Enabled = SitesListBox.Items.Count > 0;
         EditButton.Enabled = SitesListBox.Items.Count > 0;

         PublishSiteToolTip.ReshowDelay = 200;
         PublishSiteToolTip.InitialDelay = 100;
         PublishSiteToolTip.AutomaticDelay = 100;

         // A System.Timers.Timer raises Elapsed on a worker thread here, because no
         // SynchronizingObject is set; the handler only touches the timer and the flag.
         this._timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
         this._timerIgnoringKeyStrokes = false;
         this._timer.Interval = 250;

         this.Resize += new EventHandler(PublishingSitesListDialog_Resize);
         //restore dlg width, height
         int width;
         int height;
         // The fields keep their -1 defaults when no saved dimensions are returned.
         if (EvmeDex.UploadPlugin.HelperClass.GetUploadSiteDlgDimensions(out width, out height))
         {
            this._siteDlgWidth = width;
            this._siteDlgHeight = height;
         }

         
      }


      /// <summary>
      /// Keeps the list filling the form above the buttons. For example, a form width of 520 gives
      /// a list width of 482, and an Add button top of 186 gives a list height of 170.
      /// </summary>
      private void PublishingSitesListDialog_Resize(object sender, EventArgs e)
      {
         SitesListBox.Width = Width - 38;
         SitesListBox.Height = (AddButton.Top - 16);
      }


      /// <summary>
      /// Passing null opens the site dialog for a new site. The dialog's size and position are
      /// stored even when it is cancelled.
      /// </summary>
      private void AddButton_Click(object sender, System.EventArgs e)
      {
         EditPublishingSiteDialog addSiteDlg = new EditPublishingSiteDialog(null);
         if (this._siteDlgWidth != -1 && this._siteDlgHeight != -1)
         {
            addSiteDlg.Width = _siteDlgWidth;
            addSiteDlg.Height = _siteDlgHeight;
         }

         if (this._siteDlgLocation.X != -1 && this._siteDlgLocation.Y != -1)
         {
            addSiteDlg.Location = _siteDlgLocation;
            addSiteDlg.StartPosition = FormStartPosition.Manual;
         }
         else
            addSiteDlg.StartPosition = FormStartPosition.CenterScreen;

         if (addSiteDlg.ShowDialog() == DialogResult.OK)
         {
            int insertPosition;
            ContextMenuEntry entry = _contextMenuEntries.AddEntry( addSiteDlg.SiteName,
                                                                   addSiteDlg.Url,
                                                                   out insertPosition );
            // A position of -1 from AddEntry means the row is appended, and Items.Add returns the
            // index that is then selected.
            if (insertPosition == -1)
               insertPosition = SitesListBox.Items.Add(entry);
            else
               SitesListBox.Items.Insert(insertPosition, entry);

            SitesListBox.SetSelected(insertPosition, true);
         }

         // Only the size is written through HelperClass; the location lasts only while this form
         // exists.
         _siteDlgWidth = addSiteDlg.Width;
         _siteDlgHeight = addSiteDlg.Height;
         _siteDlgLocation = addSiteDlg.Location;
         EvmeDex.UploadPlugin.HelperClass.SaveUploadSiteDlgDimensions(_siteDlgWidth, _siteDlgHeight);

         DeleteButton.Enabled = SitesListBox.Items.Count > 0;
         EditButton.Enabled = SitesListBox.Items.Count > 0;
      }


      /// <summary>
      /// Deleting asks for confirmation and then removes the row from the ContextMenuList before
      /// the list box, both at the same selected index.
      /// </summary>
      private void DeleteButton_Click(object sender, System.EventArgs e)
      {
         if (SitesListBox.SelectedIndex == -1)
            return;
         if (MessageBox.Show(null, "Delete selected upload site?", "Upload sites",
                          MessageBoxButtons.YesNo) == DialogResult.Yes)
         {
            // The index is captured before removal so that the row which moves up into its place
            // can be selected. For example, deleting row 2 of 3 leaves 2 rows, so 2 is not less
            // than 2 and row 1 is selected instead.
            int index = SitesListBox.SelectedIndex;
            _contextMenuEntries.DeleteEntry(SitesListBox.SelectedIndex);
            SitesListBox.Items.RemoveAt(SitesListBox.SelectedIndex);
            if (index < SitesListBox.Items.Count)
            {
               SitesListBox.SetSelected(index, true);
            }
            else
            {
               if (SitesListBox.Items.Count > 0)
               {
                  SitesListBox.SetSelected(SitesListBox.Items.Count - 1, true);
               }
            }
         }

         EditButton.Enabled = SitesListBox.Items.Count > 0;
         DeleteButton.Enabled = SitesListBox.Items.Count > 0;
      }


      /// <summary>
      /// Opens the site dialog on the entry at the selected row. On OK, the row is moved to where
      /// ModifyEntry says the changed entry now belongs.
      /// </summary>
      private void EditButton_Click(object sender, System.EventArgs e)
      {
         if (SitesListBox.SelectedIndex == -1)
            return;

         int entryNumber = SitesListBox.SelectedIndex;
         ContextMenuEntry entry = _contextMenuEntries[entryNumber];
         EditPublishingSiteDialog editSiteDialog = new EditPublishingSiteDialog(entry);

         if (this._siteDlgWidth != -1 && this._siteDlgHeight != -1)
         {
            editSiteDialog.Width = _siteDlgWidth;
            editSiteDialog.Height = _siteDlgHeight;
         }

         if (this._siteDlgLocation.X != -1 && this._siteDlgLocation.Y != -1)
         {
            editSiteDialog.Location = _siteDlgLocation;
            editSiteDialog.StartPosition = FormStartPosition.Manual;
         }
         else
            editSiteDialog.StartPosition = FormStartPosition.CenterScreen;

         if (editSiteDialog.ShowDialog() == DialogResult.OK)
         {
            int insertPosition;
            _contextMenuEntries.ModifyEntry(entryNumber,
                                             editSiteDialog.SiteName,
                                             editSiteDialog.Url,
                                             out insertPosition );
            // The same entry object is removed and re-inserted at insertPosition, so the row moves
            // instead of being duplicated.
            SitesListBox.Items.RemoveAt(entryNumber);
            SitesListBox.Items.Insert(insertPosition, entry);
            SitesListBox.SetSelected(insertPosition, true);
         }
         //because this handler is called via the enter key, return focus to the list
         //and remove selection in the text box
         SitesListBox.Focus();
         // Set before Focus returns keyboard input to the list, so a key-up that arrives right
         // after the edit dialog closes cannot start another edit or delete.
         this._timerIgnoringKeyStrokes = true;
         //ignore key strokes until the timer period has elapsed
         this._timer.Start();

         //save size for next invocation of this dialog
         this._siteDlgWidth = editSiteDialog.Width;
         this._siteDlgHeight = editSiteDialog.Height;
         _siteDlgLocation = editSiteDialog.Location;
         EvmeDex.UploadPlugin.HelperClass.SaveUploadSiteDlgDimensions(_siteDlgWidth, _siteDlgHeight);
      }


      private void CloseButton_Click(object sender, System.EventArgs e)
      {
         this.Close();
      }


      /// <summary>
      /// Handles keys on both the list and the form. Enter edits only when a row is selected,
      /// Escape closes the form, and Delete goes through the confirmation prompt.
      /// </summary>
      private void OnKeyUp(object sender, KeyEventArgs e)
      {
         if (this._timerIgnoringKeyStrokes)
            return;

         switch (e.KeyCode)
         {
            case Keys.Return:
               int index = SitesListBox.SelectedIndex;
               if (index != -1)
               {
                  EditButton_Click(sender, e);
               }
               e.Handled = true;
               break;
            case Keys.Escape:
               Close();
               e.Handled = true;
               break;
            case Keys.Delete:
               DeleteButton_Click(sender, e);
               e.Handled = true;
               break;
            default:
               e.Handled = false;
               break;
         }

      }

      private void OnDoubleClick(object sender, System.EventArgs e)
      {
         int index = SitesListBox.SelectedIndex;
         if (index != -1)
         {
            EditButton_Click(sender, e);
         }
      }


      private void OnMouseHover(object sender, System.EventArgs e)
      {
         ShowToolTip();
      }

      /// <summary>
      /// Only Escape is handled; Enter and Space on the button still raise Click on their own.
      /// </summary>
      private void OnAddKeyUp(object sender, KeyEventArgs e)
      {
         switch (e.KeyCode)
         {
            case Keys.Escape:
               this.Close();
               e.Handled = true;
               break;
            default:
               e.Handled = false;
               break;
         }
      }

      /// <summary>
      /// Enter on the focused Delete button runs the delete with its confirmation prompt.
      /// </summary>
      private void OnDeleteKeyUp(object sender, KeyEventArgs e)
      {
         switch (e.KeyCode)
         {
            case Keys.Return:
               DeleteButton_Click(sender, e);
               e.Handled = true;
               break;
            case Keys.Escape:
               Close();
               e.Handled = true;
               break;
            default:
               e.Handled = false;
               break;
         }
      }

      /// <summary>
      /// Marks every key as unhandled, so the button's own Enter or Space behavior raises Click.
      /// </summary>
      private void OnEditKeyUp(object sender, KeyEventArgs e)
      {
         switch (e.KeyCode)
         {
            default:
               e.Handled = false;
               break;
         }
      }


      /// <summary>
      /// Space closes the form. Any other key goes to OnKeyUp, so Enter on the Close button edits
      /// the selected site and Delete deletes it.
      /// </summary>
      private void OnCloseKeyUp(object sender, KeyEventArgs e)
      {
         switch (e.KeyCode)
         {
            case Keys.Space:
               Close();
               e.Handled = true;
               break;
            default:
               OnKeyUp(sender, e);
               break;
         }
      }


      /// <summary>
      /// Stops the timer so that it fires once per edit, which re-enables key handling.
      /// </summary>
      void _timer_Elapsed(object sender, ElapsedEventArgs e)
      {
         _timer.Stop();
         _timerIgnoringKeyStrokes = false;
      }


      /// <summary>
      /// With fewer than two entries in the ContextMenuList, for example a count of 1 giving -1,
      /// the list stays empty. Otherwise only entries with HasUrl are shown, and the first row is
      /// selected.
      /// </summary>
      private void InitList()
      {
         SitesListBox.Items.Clear();
         int entryCount = _contextMenuEntries.Count - 2;
         if (entryCount < 0)
            return;

         ContextMenuEntry[] items = _contextMenuEntries.Where( e => e.HasUrl ).ToArray();
         SitesListBox.Items.AddRange( items );
         if (SitesListBox.Items.Count > 0)
            SitesListBox.SetSelected(0, true);
      }


      private void ShowToolTip()
      {
         // The cursor position is converted to list coordinates, because EntryAtPoint measures
         // rows from the list's top edge.
         Point location = SitesListBox.PointToClient(Cursor.Position);
         ContextMenuEntry entry = EntryAtPoint(location);
         if (entry != null && entry != _displayedEntry)
         {
            if (_displayedEntry != null)
               PublishSiteToolTip.Hide(SitesListBox);

            location.Y -= SitesListBox.ItemHeight / 2;
            location.X += 50;
            _displayedEntry = entry;
         }
         else
            entry = null;
      }


      /// <summary>
      /// Returns null when the point is outside the list bounds or below the last row. Both bounds
      /// are inclusive, so a point at exactly Height or Width is still tested.
      /// </summary>
      private ContextMenuEntry EntryAtPoint(Point pt)
      {
         ContextMenuEntry entry = null;
         if (pt.Y >= 0 && pt.Y <= SitesListBox.Height &&
             pt.X >= 0 && pt.X <= SitesListBox.Width)
         {
            // Row index is the first visible row plus the client Y divided by the item height,
            // e.g. Y 40 with ItemHeight 13 and the list scrolled down 2 rows gives row 5.
            int lineIndex = SitesListBox.TopIndex + pt.Y / SitesListBox.ItemHeight;
            if (lineIndex < SitesListBox.Items.Count)
               entry = _contextMenuEntries[lineIndex];
         }

         return entry;
      }

      #endregion
      #region unused_event_handlers

      private void PublishingSitesListDialog_FormClosing(object sender, FormClosingEventArgs e)
      {
      }
      #endregion
      #region infrastructure

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         // Disposes the components container, which holds the tooltip, before the base form
         // releases its controls.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PublishingSitesListDialog));
         this.SitesListBox = new System.Windows.Forms.ListBox();
         this.EditButton = new System.Windows.Forms.Button();
         this.DeleteButton = new System.Windows.Forms.Button();
         this.AddButton = new System.Windows.Forms.Button();
         this.CloseButton = new System.Windows.Forms.Button();
         this.PublishSiteToolTip = new System.Windows.Forms.ToolTip(this.components);
         this.SuspendLayout();
         // 
         // SitesListBox
         // 
         this.SitesListBox.FormattingEnabled = true;
         this.SitesListBox.Location = new System.Drawing.Point(12, 12);
         this.SitesListBox.Name = "SitesListBox";
         this.SitesListBox.Size = new System.Drawing.Size(483, 160);
         this.SitesListBox.Sorted = true;
         this.SitesListBox.TabIndex = 1;
         this.SitesListBox.DoubleClick += new System.EventHandler(this.OnDoubleClick);
         this.SitesListBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
         this.SitesListBox.MouseHover += new System.EventHandler(this.OnMouseHover);
         // 
         // EditButton
         // 
         this.EditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.EditButton.Location = new System.Drawing.Point(337, 186);
         this.EditButton.Name = "EditButton";
         this.EditButton.Size = new System.Drawing.Size(75, 23);
         this.EditButton.TabIndex = 2;
         this.EditButton.Text = "&Edit";
         this.EditButton.UseVisualStyleBackColor = true;
         this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
         this.EditButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnEditKeyUp);
         // 
         // DeleteButton
         // 
         this.DeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.DeleteButton.Location = new System.Drawing.Point(256, 186);
         this.DeleteButton.Name = "DeleteButton";
         this.DeleteButton.Size = new System.Drawing.Size(75, 23);
         this.DeleteButton.TabIndex = 3;
         this.DeleteButton.Text = "&Delete";
         this.DeleteButton.UseVisualStyleBackColor = true;
         this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
         this.DeleteButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnDeleteKeyUp);
         // 
         // AddButton
         // 
         this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.AddButton.Location = new System.Drawing.Point(175, 186);
         this.AddButton.Name = "AddButton";
         this.AddButton.Size = new System.Drawing.Size(75, 23);
         this.AddButton.TabIndex = 4;
         this.AddButton.Text = "&Add";
         this.AddButton.UseVisualStyleBackColor = true;
         this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
         this.AddButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnAddKeyUp);
         // 
         // CloseButton
         // 
         this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.CloseButton.Location = new System.Drawing.Point(418, 186);
         this.CloseButton.Name = "CloseButton";
         this.CloseButton.Size = new System.Drawing.Size(75, 23);
         this.CloseButton.TabIndex = 5;
         this.CloseButton.Text = "&Close";
         this.CloseButton.UseVisualStyleBackColor = true;
         this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
         this.CloseButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnCloseKeyUp);
         // 
         // PublishingSitesListDialog
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(512, 221);
         this.Controls.Add(this.CloseButton);
         this.Controls.Add(this.AddButton);
         this.Controls.Add(this.DeleteButton);
         this.Controls.Add(this.EditButton);
         this.Controls.Add(this.SitesListBox);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.MinimumSize = new System.Drawing.Size(355, 160);
         this.Name = "PublishingSitesListDialog";
         this.Text = "Upload Sites";
         this.DoubleClick += new System.EventHandler(this.OnDoubleClick);
         this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
         this.MouseHover += new System.EventHandler(this.OnMouseHover);
         this.ResumeLayout(false);

      }

      #endregion
      #endregion infrastructure

   }
}
