namespace PCApp.Forms
{
	partial class PlayingForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlayingForm));
			this.fileTypeComboBox = new System.Windows.Forms.ComboBox();
			this.startLabel = new System.Windows.Forms.Label();
			this.endLabel = new System.Windows.Forms.Label();
			this.fileTypeLabel = new System.Windows.Forms.Label();
			this.adapterNameComboBox = new System.Windows.Forms.ComboBox();
			this.adapterLabel = new System.Windows.Forms.Label();
			this.playListView = new System.Windows.Forms.ListView();
			this.number = new System.Windows.Forms.ColumnHeader();
			this.adapter = new System.Windows.Forms.ColumnHeader();
			this.date = new System.Windows.Forms.ColumnHeader();
			this.filepath = new System.Windows.Forms.ColumnHeader();
			this.beginDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.endDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.backButton = new UserControls.DoubleClickableButton();
			this.stopButton = new System.Windows.Forms.Button();
			this.playButton = new System.Windows.Forms.Button();
			this.nextButton = new System.Windows.Forms.Button();
			this.fastButton = new System.Windows.Forms.Button();
			this.slowButton = new System.Windows.Forms.Button();
			this.pauseButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// fileTypeComboBox
			// 
			this.fileTypeComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.fileTypeComboBox, "fileTypeComboBox");
			this.fileTypeComboBox.Name = "fileTypeComboBox";
			this.fileTypeComboBox.TabStop = false;
			// 
			// startLabel
			// 
			resources.ApplyResources(this.startLabel, "startLabel");
			this.startLabel.Name = "startLabel";
			// 
			// endLabel
			// 
			resources.ApplyResources(this.endLabel, "endLabel");
			this.endLabel.Name = "endLabel";
			// 
			// fileTypeLabel
			// 
			resources.ApplyResources(this.fileTypeLabel, "fileTypeLabel");
			this.fileTypeLabel.Name = "fileTypeLabel";
			// 
			// adapterNameComboBox
			// 
			this.adapterNameComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.adapterNameComboBox, "adapterNameComboBox");
			this.adapterNameComboBox.Name = "adapterNameComboBox";
			this.adapterNameComboBox.TabStop = false;
			this.adapterNameComboBox.SelectedValueChanged += new System.EventHandler(this.adapterNameComboBox_SelectedValueChanged);
			this.adapterNameComboBox.DropDownClosed += new System.EventHandler(this.adapterNameComboBox_DropDownClosed);
			this.adapterNameComboBox.TextChanged += new System.EventHandler(this.adapterNameComboBox_TextChanged);
			// 
			// adapterLabel
			// 
			resources.ApplyResources(this.adapterLabel, "adapterLabel");
			this.adapterLabel.Name = "adapterLabel";
			// 
			// playListView
			// 
			this.playListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.number,
			this.adapter,
			this.date,
			this.filepath});
			this.playListView.FullRowSelect = true;
			this.playListView.HideSelection = false;
			resources.ApplyResources(this.playListView, "playListView");
			this.playListView.MultiSelect = false;
			this.playListView.Name = "playListView";
			this.playListView.UseCompatibleStateImageBehavior = false;
			this.playListView.View = System.Windows.Forms.View.Details;
			this.playListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.playListView_MouseUp);
			this.playListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.playListView_ColumnClick);
			this.playListView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.playListView_KeyUp);
			// 
			// number
			// 
			resources.ApplyResources(this.number, "number");
			// 
			// adapter
			// 
			resources.ApplyResources(this.adapter, "adapter");
			// 
			// date
			// 
			resources.ApplyResources(this.date, "date");
			// 
			// filepath
			// 
			resources.ApplyResources(this.filepath, "filepath");
			// 
			// beginDateTimePicker
			// 
			resources.ApplyResources(this.beginDateTimePicker, "beginDateTimePicker");
			this.beginDateTimePicker.MaxDate = new System.DateTime(2099, 12, 31, 0, 0, 0, 0);
			this.beginDateTimePicker.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
			this.beginDateTimePicker.Name = "beginDateTimePicker";
			this.beginDateTimePicker.TabStop = false;
			this.beginDateTimePicker.ValueChanged += new System.EventHandler(this.beginDateTimePicker_ValueChanged);
			this.beginDateTimePicker.CloseUp += new System.EventHandler(this.beginDateTimePicker_CloseUp);
			// 
			// endDateTimePicker
			// 
			resources.ApplyResources(this.endDateTimePicker, "endDateTimePicker");
			this.endDateTimePicker.MaxDate = new System.DateTime(2099, 12, 31, 0, 0, 0, 0);
			this.endDateTimePicker.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
			this.endDateTimePicker.Name = "endDateTimePicker";
			this.endDateTimePicker.TabStop = false;
			this.endDateTimePicker.ValueChanged += new System.EventHandler(this.endDateTimePicker_ValueChanged);
			this.endDateTimePicker.CloseUp += new System.EventHandler(this.endDateTimePicker_CloseUp);
			// 
			// backButton
			// 
			this.backButton.DoubleClickable = false;
			this.backButton.Image = global::PCApp.Properties.Resources.button_prev;
			resources.ApplyResources(this.backButton, "backButton");
			this.backButton.Name = "backButton";
			this.backButton.TabStop = false;
			this.backButton.UseVisualStyleBackColor = true;
			this.backButton.DoubleClick += new System.EventHandler(this.backButton_DoubleClick);
			this.backButton.Click += new System.EventHandler(this.backButton_Click);
			this.backButton.Enter += new System.EventHandler(this.backButton_Enter);
			// 
			// stopButton
			// 
			this.stopButton.Image = global::PCApp.Properties.Resources.button_stop;
			resources.ApplyResources(this.stopButton, "stopButton");
			this.stopButton.Name = "stopButton";
			this.stopButton.TabStop = false;
			this.stopButton.UseVisualStyleBackColor = true;
			this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
			this.stopButton.Enter += new System.EventHandler(this.stopButton_Enter);
			// 
			// playButton
			// 
			this.playButton.Image = global::PCApp.Properties.Resources.button_play;
			resources.ApplyResources(this.playButton, "playButton");
			this.playButton.Name = "playButton";
			this.playButton.TabStop = false;
			this.playButton.UseVisualStyleBackColor = true;
			this.playButton.Click += new System.EventHandler(this.playButton_Click);
			this.playButton.Enter += new System.EventHandler(this.playButton_Enter);
			// 
			// nextButton
			// 
			this.nextButton.Image = global::PCApp.Properties.Resources.button_next;
			resources.ApplyResources(this.nextButton, "nextButton");
			this.nextButton.Name = "nextButton";
			this.nextButton.TabStop = false;
			this.nextButton.UseVisualStyleBackColor = true;
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			this.nextButton.Enter += new System.EventHandler(this.nextButton_Enter);
			// 
			// fastButton
			// 
			this.fastButton.Image = global::PCApp.Properties.Resources.button_fast;
			resources.ApplyResources(this.fastButton, "fastButton");
			this.fastButton.Name = "fastButton";
			this.fastButton.TabStop = false;
			this.fastButton.UseVisualStyleBackColor = true;
			this.fastButton.Click += new System.EventHandler(this.fastButton_Click);
			this.fastButton.Enter += new System.EventHandler(this.fastButton_Enter);
			// 
			// slowButton
			// 
			this.slowButton.Image = global::PCApp.Properties.Resources.button_slow;
			resources.ApplyResources(this.slowButton, "slowButton");
			this.slowButton.Name = "slowButton";
			this.slowButton.TabStop = false;
			this.slowButton.UseVisualStyleBackColor = true;
			this.slowButton.Click += new System.EventHandler(this.slowButton_Click);
			this.slowButton.Enter += new System.EventHandler(this.slowButton_Enter);
			// 
			// pauseButton
			// 
			this.pauseButton.Image = global::PCApp.Properties.Resources.button_pause;
			resources.ApplyResources(this.pauseButton, "pauseButton");
			this.pauseButton.Name = "pauseButton";
			this.pauseButton.TabStop = false;
			this.pauseButton.UseVisualStyleBackColor = true;
			this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
			this.pauseButton.Enter += new System.EventHandler(this.pauseButton_Enter);
			// 
			// PlayingForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.playListView);
			this.Controls.Add(this.backButton);
			this.Controls.Add(this.endDateTimePicker);
			this.Controls.Add(this.beginDateTimePicker);
			this.Controls.Add(this.adapterNameComboBox);
			this.Controls.Add(this.fileTypeComboBox);
			this.Controls.Add(this.stopButton);
			this.Controls.Add(this.playButton);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.fastButton);
			this.Controls.Add(this.slowButton);
			this.Controls.Add(this.pauseButton);
			this.Controls.Add(this.adapterLabel);
			this.Controls.Add(this.fileTypeLabel);
			this.Controls.Add(this.endLabel);
			this.Controls.Add(this.startLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "PlayingForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PlayingForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ComboBox fileTypeComboBox;
		private System.Windows.Forms.Label startLabel;
		private System.Windows.Forms.Label endLabel;
		private System.Windows.Forms.Label fileTypeLabel;
		private System.Windows.Forms.ComboBox adapterNameComboBox;
		private System.Windows.Forms.Label adapterLabel;
		private System.Windows.Forms.ListView playListView;
		private System.Windows.Forms.ColumnHeader adapter;
		private System.Windows.Forms.ColumnHeader date;
		private System.Windows.Forms.ColumnHeader filepath;
		private System.Windows.Forms.DateTimePicker beginDateTimePicker;
		private System.Windows.Forms.DateTimePicker endDateTimePicker;
		private System.Windows.Forms.Button pauseButton;
		private System.Windows.Forms.Button slowButton;
		private System.Windows.Forms.Button fastButton;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Button playButton;
		private System.Windows.Forms.Button stopButton;
		private UserControls.DoubleClickableButton backButton;
		private System.Windows.Forms.ColumnHeader number;
	}
}
