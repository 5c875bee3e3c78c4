using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

namespace Cysaren.Shell
{
	/// <summary>
	/// The PathEdit is a simple component that allows the user to enter a path or to browse for it. The user can
	/// open a browse dialog by pressing the button on the right. Use the Path property to
	/// set a default path or the get the path that the user has finally chosen. Use The FolderMode property to define if
	/// the user should enter / browse for a path to a file or a folder.
	/// </summary>
	[
	DefaultProperty("Path"), DefaultEvent("ButtonClick"), DefaultBindingProperty("Path"),
	Description("The PathEdit is a simple component that allows the user to enter a path or to browse for it. The user can "+
	"open a browse dialog by pressing the button on the right. Use the Path property to "+
	"set a default path or the get the path that the user has finally chosen. Use The FolderMode property to define if "+
	"the user should enter / browse for a path to a file or a folder."),
	ToolboxBitmap(typeof(Resfinder), "Cysaren.Shell.Resources.CysarenPathEdit16.gif")
	]
	public class PathEdit : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		///	Describes the id of the Path event to fire if the property Path changes.
		/// </summary>
		private const string PathPropertyName		= "Path";

		/// <summary>
		/// Describes if the browse dialog is in FolderMode or false, if it's a file selection browse dialog.
		/// </summary>
		private bool					folderMode		= false;

		/// <summary>
		/// Holds a reference to the embedded textbox.
		/// </summary>
		private TextBox					textBox		= null;

		/// <summary>
		/// Holds a reference to the embedded button.
		/// </summary>
		private Button					button		= null;

		/// <summary>
		/// Holds a referenc to the embedded tooltip.
		/// </summary>
		private ToolTip					toolTip		= null;

		/// <summary>
		/// Holds a referenc to the embeded FolderBrowserDialog.
		/// </summary>
		private FolderBrowserDialog		folderBrowserDialog		= null;

		/// <summary>
		/// Holds a reference to the embeded FileBrowserDialog.
		/// </summary>
		private OpenFileDialog			fileBrowserDialog		= null;

		/// <summary>
		/// Describes the filenames of an mutli select open file dialog.
		/// </summary>
		private string[]				fileNames		= null;

		/// <summary>
		/// Describes the title of the browse dialog, that will be open in case of the user pressed the browse button.
		/// </summary>
		private string					dialogTitle		=string.Empty;

		/// <summary>
		/// Describes the filters to apply in case of the user want to open a file.
		/// </summary>
		private string					fileFilter		=string.Empty;

		/// <summary>
		/// Declares the default file extension, i.e. .txt
		/// </summary>
		private string					defaultExt		= string.Empty;

		/// <summary>
		/// Flags controlling the operation of the autocompletion.
		/// </summary>
		[Flags]
		public enum ShellAutoComplete
		{
			///<summary>
			/// Disables autocompletion behavior.
			///</summary>
			Disabled = 0,

			///<summary>
			///	Enables autocompletion behavior for file system paths.
			///</summary>
			FileSystem = 1,

			///<summary>
			///	Enables autocompletion behavior for URLs.
			///</summary>
			Url = 2
		}

		/// <summary>
		/// Holds a reference to the ShellAutoCompletionMode property.
		/// </summary>
		private ShellAutoComplete		shellAutoCompletionMode		= ShellAutoComplete.FileSystem;

		/// <summary>
		/// The standard constructor initializes the embedded textbox, the embedded button, the embedded tooltip and also some basic properties of
		/// this instance (i.e. size,..)
		/// </summary>
		public PathEdit() : base()
		{
			//Initialize the size of this instance to the size of the embedded textbox and the button
			this.Height	= 21;
			this.Width	= 185;

			//Initialize the textbox
			textBox					= new TextBox();
			// The text box starts at the control's initial height of 21. OnResize then derives the
			// control height from the text box.
			textBox.Height			= this.Height;
			textBox.Parent			= this;
			textBox.Anchor			= AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;
			textBox.TextChanged		+= new EventHandler( TextBoxTextChanged );
			textBox.HandleCreated		+= new EventHandler(TextBoxHandleCreated);


			//Initialize the button
			button					= new Button();
			button.Text				= "...";
			button.Height			= this.Height;
			// The button is sized to fit its "..." caption in the button's current font, not to a
			// fixed width.
			button.Width				= TextMetrics.TextMeasurer.MeasureWidth( button.Text, button.Font );

			// This width is only provisional. The OnResize call at the end of the constructor
			// replaces it with this.Width minus the button width.
			textBox.Width				= button.Width;
			button.Left				= this.Width      - button.Width;
			button.Parent			= this;
			button.Anchor			= AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Right;

			button.Click			+= new EventHandler( ButtonClicked );

			//Initialize the tooltip
			toolTip					= new ToolTip();

			//Resize control in order to apply new size to the control.
			OnResize( new EventArgs() );
		}

		/// <summary>
		/// Get the current version of ShellBrowser that is used / compiled.
		/// </summary>
		[
		Browsable(true),
		Description("The current version of the ShellBrowser."),
		System.ComponentModel.Category("ShellBrowser"),
		EditorBrowsable(EditorBrowsableState.Always)
		]
		public string Version
		{
			get
			{
				// This is the version of the assembly containing PathEdit, not of the application
				// hosting it.
				return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}

		/// <summary>
		/// Get or set the title of the dialog box that will appear in case of the user hits the button located on the right of the
		/// textbox.
		/// </summary>
		[
		System.ComponentModel.DefaultValue(""),
		Description("Change the window title of the browse dialog, that will be opened if the user pressed the browse "+
		"button on the right."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public string DialogTitle
		{
			get
			{
				return dialogTitle;
			}
			set
			{
				dialogTitle = value;
			}
		}

		/// <summary>
		/// Get or set a filter that should be added by the file opendialog.
		/// </summary>
		[
		System.ComponentModel.DefaultValue(""),
		Description("Edit your own filter options for the opendialog."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public string FileFilter
		{
			get
			{
				return fileFilter;
			}
			set
			{
				fileFilter = value;
			}
		}

		/// <summary>
		/// Get or set if the dialog that opens has to be in foldermode, i.e. that the user can select a path (directory) instead of a file.
		/// Set this property to true, if the user has to select the path to a directory or a file, set it to false, if the user has to
		/// select a file.
		/// </summary>
		[
		Description("Use this property to select if the dialog for browsing for a file, or for a folder should be displayed."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public bool FolderMode
		{
			get
			{
				return folderMode;
			}
			set
			{
				folderMode = value;
			}
		}

		/// <summary>
		/// Gets a value indicating wheter the Directory, or the File that is in the TextField exists on your Filesystem.
		/// </summary>
		[
		Description("Check if the selected file or folder is existing on your system at the moment."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public bool IsValidPath
		{
			get
			{
				//If the FolderMode property is set to true, use the Directory.Exists statement to determine if the
				//Path in the embedded textbox exists in the filesystem.
				if (folderMode==true)
				{
					// The filesystem is checked on every read, so the result can change between
					// calls. An empty text box gives false in both modes.
					return System.IO.Directory.Exists( textBox.Text );
				}
				else	//Otherwise use the File.Exists statement.
				{
					return System.IO.File.Exists( textBox.Text );
				}
			}
		}


		/// <summary>
		/// Get or set the path of the directory or file associated with this instance of the PathEdit component.
		/// Get the path the user selected by using the browse button or manually entering the selected path
		/// in the PathEdit or set the default path by setting this property.
		/// </summary>
		[
		Description("Use this property to get or set the path in the edit field."),
		System.ComponentModel.Category("ShellBrowser"),
		Bindable(true)
		]
		public string Path
		{
			get
			{
				return textBox.Text;
			}
			set
			{
				textBox.Text = value;
				// Writing textBox.Text also raises TextChanged, which already reports Path through
				// TextBoxTextChanged. When the new value differs from the old one, listeners get
				// PropertyChanged twice. When it is the same, TextChanged does not fire and only
				// this call reaches them.
				OnPropertyChanged( PathPropertyName );
			}
		}

		/// <summary>
		/// Get or set the default extension (i.e. .txt) for the fileopendialog.
		/// </summary>
		[
		System.ComponentModel.DefaultValue(""),
		Description("Gets or sets the default file name extension."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public string DefaultExt
		{
			get
			{
				return defaultExt;
			}
			set
			{
				defaultExt = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the PathEdit control has input focus.
		/// </summary>
		[
		Description("Gets a value indicating whether the TextBox control has input focus."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public bool Focused
		{
			get
			{
				// This guard mirrors the one in Focus. In the shown code, textBox is assigned in
				// the constructor before any caller could reach here.
				if (textBox==null)
				{
					return false;
				}
				return textBox.Focused;
			}
		}

		/// <summary>
		/// Provides access to the textbox that is embedded in this PathEdit.
		/// </summary>
		[
		Browsable(false),
		Description("Gives access to the embedded TextBox."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public System.Windows.Forms.TextBox TextBox
		{
			get
			{
				return textBox;
			}
		}

		/// <summary>
		/// Describes the text to be shown as a tooltip on the embedded textbox of this PathEdit.
		/// </summary>
		[
		Browsable(true),
		Description("Sets the ToolTip text for the embedded TextBox")
		]
		public string ToolTip
		{
			get
			{
				// The tooltip is attached only to the embedded text box. Hovering over the button
				// shows nothing.
				return toolTip.GetToolTip(TextBox);
			}
			set
			{
				toolTip.SetToolTip( TextBox, value );
			}
		}

		/// <summary>
		///	Describes the contextmenu attachted to the embedded TextBox.
		/// </summary>
		[
		Description("Get or set the contextmenu strip of the control")
		]
		public override ContextMenuStrip ContextMenuStrip
		{
			get
			{
				// The context menu belongs to the embedded text box, not to this control.
				// Right-clicking the button or the spare pixel row therefore shows no menu.
				return TextBox.ContextMenuStrip;
			}
			set
			{
				TextBox.ContextMenuStrip = value;
			}
		}

		/// <summary>
		/// Gets or sets the text that is visible in the editable textfield.
		/// </summary>
		[
		Browsable(true),
		System.ComponentModel.Category("ShellBrowser"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Get or set the text visible in the editor.")
		]
		public override string Text
		{
			get
			{
				// Text is an alias for Path, so setting Text raises the same notifications.
				// Designer serialization of Text is hidden to avoid storing the value twice.
				return Path;
			}
			set
			{
				Path = value;
			}
		}

		[
		Browsable(true),
		System.ComponentModel.Category("ShellBrowser"),
		Description("Gives access to the embedded Button."),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Content )
		]
		public Button Button
		{
			get
			{
				return button;
			}
		}

		/// <summary>
		/// Provides access to the embedded FolderBrowserDialog that will be opened in case of the user pressed the browse button,
		/// and if the FolderMode is set to true.
		/// </summary>
		[
		DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
		Description("Returns a reference to a FolderBrowserDialog."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public FolderBrowserDialog FolderBrowserDialog
		{
			get
			{
				if (folderBrowserDialog==null)
				{
					// The dialog is created on first access and then kept, so settings made
					// through this property persist across browse operations.
					folderBrowserDialog = new FolderBrowserDialog();
				}
				return folderBrowserDialog;
			}
		}

		/// <summary>
		///	Provides access to the embedded OpenFileDialog that will be opened in case of the user pressed the browse button, and
		///	if the FolderMode is set to false.
		/// </summary>
		[
		Description("Returns a reference to an OpenFileDialog"),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
		System.ComponentModel.Category("ShellBrowser")
		]
		public OpenFileDialog FileBrowserDialog
		{
			get
			{
				if (fileBrowserDialog==null)
				{
					// The dialog is created on first access and then kept. Settings such as
					// Multiselect made through this property persist across browse operations.
					fileBrowserDialog = new OpenFileDialog();
				}
				return fileBrowserDialog;
			}
		}

		/// <summary>
		///	Get or set the filenames, if the multiselect is enabled in the FileBrowserDialog
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
		]
		public string[] FileNames
		{
			get
			{
				return fileNames;
			}
			set
			{
				fileNames = value;
			}
		}

		/// <summary>
		/// Describes upon what events autocompletion is enabled.
		/// </summary>
		[
		DefaultValue(ShellAutoComplete.FileSystem),
		Description("This property controls the availability of the shells autocompletion mode, if set to FileSystem, Url or "+
		"both, the PathEdit control provides autocompletion mode with a via a drop down box. If disabled the default behavior is used. Both, FileSystem and Url can be specified "+
		"at once. ShellAutoComplete.FileSystem is enabled by default. ShellAutoComplete.Url needs to be used to also provide autocompletion for UNC-Paths."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public ShellAutoComplete ShellAutoCompletionMode
		{
			get
			{
				return shellAutoCompletionMode;
			}
			set
			{
				shellAutoCompletionMode = value;
				// The flags are split into two booleans for the binder. Disabled (0) passes
				// false/false, FileSystem|Url (3) passes true/true. Any bits other than 1 and 2
				// are ignored.
				Interop.NativeMethods.SetShellAutoComplete( textBox, (shellAutoCompletionMode & ShellAutoComplete.FileSystem)!=0, (shellAutoCompletionMode & ShellAutoComplete.Url)!=0 );
			}
		}

		/// <summary>
		/// When the textbox's handle has been created, enable the StringCollection for autocompletion since it's now no more possible to do so on the designer,
		/// because of the designer's deserialization process.
		/// </summary>
		private void TextBoxHandleCreated( object sender, EventArgs e )
		{
			// Writing the stored value back through the property pushes the autocomplete flags
			// onto the native text box. Any value set before the handle existed, such as during
			// designer deserialization, takes effect here. This also runs again whenever the
			// handle is recreated.
			ShellAutoCompletionMode = shellAutoCompletionMode;
		}

		/// <summary>
		/// Opens the browse dialog for browsing for a folder.
		/// </summary>
		protected void BrowseForFolder()
		{
			//Create an instance of the browse dialog.
			FolderBrowserDialog fd = FolderBrowserDialog;

			//Set default path in the dialog ...
			fd.SelectedPath = textBox.Text;
			fd.Description = dialogTitle;
			//...and show the dialog
			DialogResult result = fd.ShowDialog();

			//In case the user finishes the dialog box by pressing the ok button ...
			if ( result==DialogResult.OK )
			{
				//...set the public variable path to the path the user selected.
				textBox.Text = fd.SelectedPath;
			}
		}

		/// <summary>
		/// Opens the browse dialog for browsing for a file.
		/// </summary>
		protected void BrowseForFile()
		{
			//Create an instance of the file open dialog.
			OpenFileDialog fd = FileBrowserDialog;

			//Set default path in the dialog...
			fd.InitialDirectory	= File.Exists(textBox.Text) ? System.IO.Path.GetDirectoryName(textBox.Text) : textBox.Text;
			fd.Title			= dialogTitle;

			//As well as the default extension for the dialog and maybe some filters.
			fd.DefaultExt		= defaultExt;
			// The dialog is reused, so DefaultExt and Filter are copied from this control on every
			// open. Values set directly on FileBrowserDialog for these two are overwritten.
			fd.Filter			= fileFilter;

			//Show the dialog box now ...
			DialogResult result = fd.ShowDialog();
			if ( result==DialogResult.OK )
			{
				// FileNames is assigned before the text changes, so Change and PropertyChanged
				// handlers already see the new selection. On Cancel, both FileNames and the text
				// keep their previous values.
				FileNames		= fd.FileNames;
				// With several files selected, only FileName (the first selection) goes into the
				// text box. The full list is kept in FileNames.
				textBox.Text	= fd.FileName;
			}
		}

		/// <summary>
		///	Set focus method. Sets the focus to the embedded TextBox instance in case its availble, and if the focus was set
		///	successfully, true will be returned, otherwise false will be returned.
		/// </summary>
		[
		Description("Sets input focus to the TextBox control.")
		]
		public new bool Focus()
		{
			if (textBox==null)
			{
				return false;
			}
			// This returns the text box's own result, so false also means the text box could not
			// take focus, for example when it is hidden or disabled.
			return textBox.Focus();
		}

		/// <summary>
		///	Provides the main event handler for button clicking. If the button is clicked, the embedded FolderOpen
		///	or FileOpenDialog will be opened with regard to the value of the FolderMode property.
		/// </summary>
		private  void ButtonClicked(object sender, System.EventArgs e)
		{
			// FolderMode is read at click time, so changing it takes effect on the next click
			// without reopening the control.
			if (folderMode==true)
			{
				BrowseForFolder();
			}
			else
			{
				BrowseForFile();
			}
		}

		/// <summary>
		/// Provides the main event handler for TextChanged events, occurs if the user changes the value in the embedded textbox.
		/// This method then fires another event occuring the Path property has been changed.
		/// </summary>
		private void TextBoxTextChanged( object sender, EventArgs e )
		{
			// PropertyChanged is raised before Change, so binding targets are updated before
			// Change subscribers run. Both fire for user typing, for the browse dialogs and for
			// the Path setter.
			OnPropertyChanged( PathPropertyName );
			OnChange();
		}

		/// <summary>
		/// Provides resizing procedures.
		/// </summary>
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize (e);

			//In case the component has been embedded in forms component, the OnResize may be called before the component was initialised.
			//At the very first initial performance of the OnResize method, this if clause applies each time. Any other way, the "if" clause
			//should be considered false.....
			if (button==null || textBox==null)
			{
				// Setting Height and Width in the constructor raises OnResize before textBox and
				// button are assigned. The layout below needs both of them, so it waits for the
				// explicit call at the end of the constructor.
				return;
			}

			// The control height always follows the text box plus one pixel. Whatever height a
			// caller sets is overridden on the next resize.
			this.Height						= textBox.Height+1;

			// The button width is measured again on each resize, so a changed button Text or Font
			// is picked up the next time the control is resized.
			button.Width						= TextMetrics.TextMeasurer.MeasureWidth( button.Text, button.Font );
			// The text box takes all width left of the button. For example, with a control width
			// of 185 and a measured button width of 25, the text box gets 160 and the button
			// starts at Left 160.
			textBox.Width						= this.Width-button.Width;
			button.Left						= textBox.Width;
		}

		/// <summary>
		///	Includes two event related methods for external event subscription.
		/// </summary>
		[
		Description("Occurs when the Text in the TextBox changes."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public event System.EventHandler Change;

		/// <summary>
		/// Sets up the event arguments by using the Change EventHandler if subscribed and by using the current EventArgs.
		/// </summary>
		[
		Description("Fires the Change event, when the text in the TextBox changes."),
		System.ComponentModel.Category("ShellBrowser")
		]
		protected void OnChange()
		{
			if (Change!=null)
			{
				Change( this, new System.EventArgs() );
			}
		}

		/// <summary>
		///	Provides an external event handler for the button click.
		/// </summary>
		[
		Description("This event occurs if the button of the PathEdit control has been clicked."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public event System.EventHandler ButtonClick
		{
			add
			{
				// External handlers are attached straight to the embedded button. ButtonClicked
				// was attached in the constructor, so it runs first: these handlers run only after
				// the browse dialog has closed.
				button.Click += value;
			}
			remove
			{
				button.Click -= value;
			}
		}

		/// <summary>
		///	Provides an external event handler for the click event in the edit field.
		/// </summary>
		[
		Description("This event occurs if the user clicked on the editfield."),
		System.ComponentModel.Category("ShellBrowser")
		]
		public event System.EventHandler EditFieldClick
		{
			add
			{
				textBox.Click += value;
			}
			remove
			{
				textBox.Click -= value;
			}
		}


		/// <summary>
		/// Provides an event handler for key down events in the textbox.
		/// </summary>
		public event System.Windows.Forms.KeyEventHandler EditFieldKeyDown
		{
			add
			{
				textBox.KeyDown += value;
			}
			remove
			{
				textBox.KeyDown -= value;
			}
		}

		/// <summary>
		/// Provides an event handler for key up events in the textbox.
		/// </summary>
		public event System.Windows.Forms.KeyEventHandler EditFieldKeyUp
		{
			add
			{
				textBox.KeyUp += value;
			}
			remove
			{
				textBox.KeyUp -= value;
			}
		}

		/// <summary>
		/// Provides an event handler for the key press event in the textbox.
		/// </summary>
		public event System.Windows.Forms.KeyPressEventHandler EditFieldKeyPress
		{
			add
			{
				textBox.KeyPress += value;
			}
			remove
			{
				textBox.KeyPress -= value;
			}
		}



		/// <summary>
		/// Provides an enter event handler.
		/// </summary>
		public event System.EventHandler EditFieldEnter
		{
			add
			{
				textBox.Enter += value;
			}
			remove
			{
				textBox.Enter -= value;
			}
		}

		/// <summary>
		///	Provides an leave event handler for the embedded TextBox.
		/// </summary>
		public event System.EventHandler EditFieldLeave
		{
			add
			{
				textBox.Leave += value;
			}
			remove
			{
				textBox.Leave -= value;
			}
		}

		/// <summary>
		/// Occurs when the text in the control changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Informs listeners that a certain property has been changed.
		/// </summary>
		private void OnPropertyChanged( string propertyName )
		{
			if (PropertyChanged!=null)
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}
	}
}
