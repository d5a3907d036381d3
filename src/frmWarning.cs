/*
 * Modal prompt for one pop-up. The caller sets the message with setText, presets Tag, shows the
 * form with ShowDialog, and then reads Tag as an int: 0 after OK, 1 after No and 2 after Ban. Ban
 * first opens frmBanned modally and disposes it, so any change to the ban list is saved before
 * this dialog returns and the caller can check the list again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WatchIECSharp
{
  public class frmWarning : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button noButton;
    private System.Windows.Forms.Button banButton;
    private System.Windows.Forms.Label txtWarning;
  
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public frmWarning()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      okButton_AttachHandlers();
      noButton_AttachHandlers();
      banButton_AttachHandlers();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      okButton_DetachHandlers();
      noButton_DetachHandlers();
      banButton_DetachHandlers();
      if(disposing && components != null)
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
      this.okButton = new System.Windows.Forms.Button();
      this.noButton = new System.Windows.Forms.Button();
      this.banButton = new System.Windows.Forms.Button();
      this.txtWarning = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // okButton
      // 
      this.okButton.Location = new System.Drawing.Point(16, 216);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(56, 32);
      this.okButton.TabIndex = 0;
      this.okButton.Text = "&OK";
      // 
      // noButton
      // 
      this.noButton.Location = new System.Drawing.Point(88, 216);
      this.noButton.Name = "noButton";
      this.noButton.Size = new System.Drawing.Size(56, 32);
      this.noButton.TabIndex = 1;
      this.noButton.Text = "&No!";
      // 
      // banButton
      // 
      this.banButton.Location = new System.Drawing.Point(160, 216);
      this.banButton.Name = "banButton";
      this.banButton.Size = new System.Drawing.Size(56, 32);
      this.banButton.TabIndex = 2;
      this.banButton.Text = "&Ban";
      // 
      // txtWarning
      // 
      this.txtWarning.Location = new System.Drawing.Point(8, 16);
      this.txtWarning.Name = "txtWarning";
      this.txtWarning.Size = new System.Drawing.Size(272, 184);
      this.txtWarning.TabIndex = 3;
      // 
      // frmWarning
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.txtWarning,
                                                                  this.banButton,
                                                                  this.noButton,
                                                                  this.okButton});
      this.Name = "frmWarning";
      this.ShowInTaskbar = false;
      this.Text = "Pop-up Attempt";
      this.ResumeLayout(false);

    }
    #endregion

    public void setText(String text) 
    {
      this.txtWarning.Text = text;
    }

    protected void okButton_Click(object sender, System.EventArgs e)
    {
      // Setting DialogResult ends ShowDialog in the caller, which then reads Tag. Hiding the form
      // alone leaves the other windows disabled under Mono.
      this.Tag = 0;
      this.DialogResult = DialogResult.OK;
    }

    protected void noButton_Click(object sender, System.EventArgs e)
    {
      // 1 tells the caller to block the pop-up.
      this.Tag = 1;
      this.DialogResult = DialogResult.No;
    }

    protected void banButton_Click(object sender, System.EventArgs e)
    {
      // Shown modally first, so any ban added there is saved before this dialog returns.
      frmBanned frmB = new frmBanned();
      frmB.ShowDialog();
      // Needed because a form closed after ShowDialog is hidden, not disposed.
      frmB.Dispose();
      // 2 does not block by itself: the caller checks IsBanned again, so the pop-up is blocked
      // only if its host was banned in frmBanned.
      this.Tag = 2;
      // Any result ends ShowDialog; the caller reads Tag, not DialogResult.
      this.DialogResult = DialogResult.Retry;
    }

    protected void okButton_AttachHandlers() 
    {
      this.okButton.Click += new System.EventHandler( this.okButton_Click );
    }

    protected void okButton_DetachHandlers() 
    {
      this.okButton.Click -= new System.EventHandler( this.okButton_Click );
    }

    protected void noButton_AttachHandlers() 
    {
      this.noButton.Click += new System.EventHandler( this.noButton_Click );
    }

    protected void noButton_DetachHandlers() 
    {
      this.noButton.Click -= new System.EventHandler( this.noButton_Click );
    }

    protected void banButton_AttachHandlers() 
    {
      this.banButton.Click += new System.EventHandler( this.banButton_Click );
    }

    protected void banButton_DetachHandlers() 
    {
      this.banButton.Click -= new System.EventHandler( this.banButton_Click );
    }

  }
}
