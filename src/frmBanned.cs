/*
 * Dialog for viewing and editing the ban list. On load it fills the text box with
 * Utilities.CurPopup and the list with the non-empty entries of Utilities.BanSites. OK adds the
 * typed host through Utilities.AppendBan and to the list, and Remove deletes the selected entry
 * from the registry and the list. The Remove button is enabled while focus is in the list, tracked
 * by Enter and Leave handlers. Handlers are attached in the constructor and detached in Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WatchIECSharp
{
  public class frmBanned : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Label Line1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ListBox lstBanned;
    private System.Windows.Forms.TextBox edtBan;
    private System.Windows.Forms.Button removeButton;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public frmBanned()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Attached after InitializeComponent, which creates the controls these handlers bind to.
      okButton_AttachHandlers();
      cancelButton_AttachHandlers();
      removeButton_AttachHandlers();
      lstBanned_AttachHandlers();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      okButton_DetachHandlers();
      cancelButton_DetachHandlers();
      removeButton_DetachHandlers();
      lstBanned_DetachHandlers();
      if (disposing && components != null)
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
      this.label1 = new System.Windows.Forms.Label();
      this.edtBan = new System.Windows.Forms.TextBox();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.Line1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.lstBanned = new System.Windows.Forms.ListBox();
      this.removeButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(8, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(57, 17);
      this.label1.TabIndex = 0;
      this.label1.Text = "Ban site:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // edtBan
      // 
      this.edtBan.Location = new System.Drawing.Point(80, 8);
      this.edtBan.Name = "edtBan";
      this.edtBan.Size = new System.Drawing.Size(176, 20);
      this.edtBan.TabIndex = 1;
      this.edtBan.Text = "";
      // 
      // okButton
      // 
      this.okButton.Location = new System.Drawing.Point(8, 32);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(72, 24);
      this.okButton.TabIndex = 2;
      this.okButton.Text = "&OK";
      // 
      // cancelButton
      // 
      this.cancelButton.Location = new System.Drawing.Point(88, 32);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(72, 24);
      this.cancelButton.TabIndex = 3;
      this.cancelButton.Text = "&Cancel";
      // 
      // Line1
      // 
      this.Line1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Line1.Location = new System.Drawing.Point(8, 72);
      this.Line1.Name = "Line1";
      this.Line1.Size = new System.Drawing.Size(248, 1);
      this.Line1.TabIndex = 4;
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(8, 104);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(72, 24);
      this.label2.TabIndex = 5;
      this.label2.Text = "Banned:";
      // 
      // lstBanned
      // 
      this.lstBanned.Location = new System.Drawing.Point(8, 128);
      this.lstBanned.Name = "lstBanned";
      this.lstBanned.Size = new System.Drawing.Size(241, 121);
      this.lstBanned.TabIndex = 7;
      // 
      // removeButton
      // 
      this.removeButton.Enabled = false;
      this.removeButton.Location = new System.Drawing.Point(184, 96);
      this.removeButton.Name = "removeButton";
      this.removeButton.Size = new System.Drawing.Size(72, 24);
      this.removeButton.TabIndex = 6;
      this.removeButton.Text = "&Remove";
      // 
      // frmBanned
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(267, 283);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this.removeButton,
                                                                   this.lstBanned,
                                                                   this.label2,
                                                                   this.Line1,
                                                                   this.cancelButton,
                                                                   this.okButton,
                                                                   this.edtBan,
                                                                   this.label1});
      this.Name = "frmBanned";
      this.ShowInTaskbar = false;
      this.Text = "Banned Sites";
      this.Load += new System.EventHandler(this.frmBanned_Load);
      this.ResumeLayout(false);

    }
    #endregion

    private void frmBanned_Load(object sender, System.EventArgs e)
    {
      this.edtBan.Text = Utilities.CurPopup;
      // Add all of the entries to the list
      lstBanned.Items.Clear();
      // Skips empty names, such as the key's unnamed default value, so no blank row appears.
      foreach (String banSite in Utilities.BanSites)
        if (!banSite.Equals(""))
          lstBanned.Items.Add(banSite);
    }

    protected void okButton_Click(object sender, System.EventArgs e)
    {
      // Adds the text in edtBan. The list check keeps the same host from being added twice.
      if (!lstBanned.Items.Contains(edtBan.Text))
      {
        // AppendBan also reloads Utilities.BanSites, so a host banned here counts for IsBanned as
        // soon as the dialog closes.
        Utilities.AppendBan(edtBan.Text);
        lstBanned.Items.Add(edtBan.Text);
        // Only relabels the button; the ban is already stored, so closing loses nothing.
        cancelButton.Text = "Close";
      }
    }

    protected void cancelButton_Click(object sender, System.EventArgs e)
    {
      this.Close();
    }

    protected void removeButton_Click(object sender, System.EventArgs e)
    {
      // SelectedIndex is -1 when nothing is selected, and then the button is only disabled.
      if (lstBanned.SelectedIndex != -1)
      {
        // The selected item is used directly as the registry value name, and the cast holds
        // because the list holds only strings. DeleteValue throws if the name is not in the key.
        Utilities.RemoveBan((String) lstBanned.SelectedItem);
        lstBanned.Items.Remove(lstBanned.SelectedItem);
        lstBanned.ClearSelected();
      }
      // Disabled in every case, so the list must take focus again before another removal.
      this.removeButton.Enabled = false;
    }

    protected void lstBanned_Enter(object sender, System.EventArgs e)
    {
      // Remove is usable while the list has focus.
      this.removeButton.Enabled = true;
    }

    protected void lstBanned_Leave(object sender, System.EventArgs e)
    {
      // A click on Remove moves the focus to it before its Click arrives, so it stays enabled then.
      this.removeButton.Enabled = this.ActiveControl == this.removeButton;
    }

    // Event Handling Routines
    protected void okButton_AttachHandlers() 
    {
      this.okButton.Click += new System.EventHandler( this.okButton_Click );
    }

    protected void cancelButton_AttachHandlers() 
    {
      this.cancelButton.Click += new System.EventHandler( this.cancelButton_Click );
    }

    protected void removeButton_AttachHandlers() 
    {
      this.removeButton.Click += new System.EventHandler( this.removeButton_Click );
    }

    protected void lstBanned_AttachHandlers() 
    {
      this.lstBanned.Enter += new System.EventHandler( this.lstBanned_Enter );
      this.lstBanned.Leave += new System.EventHandler( this.lstBanned_Leave );
    }

    protected void okButton_DetachHandlers() 
    {
      // A new delegate still unsubscribes the handler, because delegates compare equal when their
      // target and method match.
      this.okButton.Click -= new System.EventHandler( this.okButton_Click );
    }

    protected void cancelButton_DetachHandlers() 
    {
      this.cancelButton.Click -= new System.EventHandler( this.cancelButton_Click );
    }

    protected void removeButton_DetachHandlers() 
    {
      this.removeButton.Click -= new System.EventHandler( this.removeButton_Click );
    }

    protected void lstBanned_DetachHandlers() 
    {
      this.lstBanned.Enter -= new System.EventHandler( this.lstBanned_Enter );
      this.lstBanned.Leave -= new System.EventHandler( this.lstBanned_Leave );
    }


  }
}
