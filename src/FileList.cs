using System;
using System.IO;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;
using Cysaren.Shell.Interop;
using Cysaren.Search;
using Cysaren.Shell.Columns;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Cysaren.Shell
{
   [ToolboxItem(true)]
   [ToolboxBitmap(typeof(Resfinder), "Cysaren.Shell.Resources.CysarenShellFileList16.gif")]
   [Description("Use the Filelist if you want to search for files or folders within a specific path. You can also display several files residing in different folders, and allow the user to use drag&drop operations to manage the files.")]
   public class FileList : CustomFileList<FileListItem>, IFileMatcher
   {
      // options used for the search
      private SearchOptions m_SearchOptions;

      // searcher, which is performing the search
      private FileSearcher m_Searcher;

      // the worker of the current search; the events of an earlier one are ignored
      private System.ComponentModel.BackgroundWorker m_SearchWorker;

      // m_SearchColumn is used to store the active sort-column during search.
      // This helps to avoid multiple-sorting when items are added during the search process.
      private int m_SearchColumn;

      // number of files in this FileList registered by RefreshFileCountAndSize()
      private int m_TotalFileCount;

      // size of all files in this FileList registered by RefreshFileCountAndSize()
      private long m_TotalFileSize;

      // true while file count and size are being refreshed
      private bool m_IsBusy;

      // the index of the parent folder-column
      private int m_InFolderColumnIndex;

      // the parent folder-column is already loaded in the context-menu
      private bool m_InFolderColumnIndexPopupItemExists;

      private bool m_FileSizeCountIncludeFolders;

      /// Fires when FileList.TotalFileCount and FileList.TotalFileSize were refreshed.
      [Category("ShellBrowser"), Description("This event occurs if the FileList.TotalFileCount or FileList.TotalFileSize were refreshed.")]
      public event EventHandler<EventArgs> SizeOrCountRefreshed;

      /// Fires everytime a file-match is found while searching. In the FileMatchEventArgs you have access to the
      /// Filename and can explicitly specify whether the file matches, e.g. after you performed an pattern match within
      /// the data of the file.
      [Category("ShellBrowser"), Description("Register to this event if you want to further investigate the files the component examines." +
                                          "In the 'FileMatchEventArgs' you have access to the Filename and can explicitly specify whether the file matches, e.g. after you performed a pattern match within the data of the file.")]
      public event EventHandler<FileMatchEventArgs> SearchFileMatches;

      /// Occurs if the search-operation has been cancelled or completed.
      [Category("ShellBrowser"), Description("This event is fired when a search operation is complete, has been cancelled, or an error " +
                                          "has been thrown.")]
      public event EventHandler<SearchCompletedEventArgs> SearchCompleted;

      /// <summary>
      /// Occurs everytime one (or more) filematches are processed.
      /// </summary>
      [Category("ShellBrowser"), Description("This event is fired everytime the progress of the searcher changes, that is, when new items are filled to the FileList.")]
      public event EventHandler<SearchProgressChangedEventArgs> SearchProgressChanged;

      [Category("ShellBrowser"), Description("This event is fired everytime an exception occurs when a single item is processed during the search process. " +
                                         "It is possible to handle or ignore the exception and mark this in the SearchExceptionEventArgs " +
                                          "If e.g. the exception is permanent and is left unhandled the search will cancel, a FileList.SearchCompleted event will immediately follow " +
                                          "which passes the Exception in the event args again, so it can be finally handled.")]
      public event EventHandler<SearchExceptionEventArgs> SearchExceptionOccurred; 

      static FileList()
      {
      }

      // creates an instance of 'FileList'
      public FileList()
      {
         this.SearchOptions = new SearchOptions();

         this.ClearItems += (x, s) => { m_TotalFileSize = 0; m_TotalFileCount = 0; };

         // display a "Parent folder" - columnitem to the header-contextmenu
         this.HeaderRightClick += this.DisplayHeaderContextMenu;

         this.ShellChangeNotifier.Change += this.OnShellChanged;
         this.AutomaticRefresh = true;
         this.m_Initialized = true;
      }

      /// <summary>
      /// Current display style for FileList.
      /// </summary>
      [Category("ShellBrowser"), Browsable(true), DefaultValue(ViewState.Details)]
      [Description("Gets or sets how items are displayed in the ShellListView control.")]
      public new ViewState ViewState
      {
         get
         {
            return base.ViewState;
         }
         set
         {
            if (base.ViewState != value)
            {
               base.ViewState = value;
               this.ResetItemDetails();
            }
         }
      }

      /// <summary>
      /// Specifies the SearchParameters to be taken into account while searching.
      /// </summary>
      [Category("ShellBrowser"), Description("The SearchOptions are used to set different options before calling the Search method.")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      public SearchOptions SearchOptions
      {
         get
         {
            return m_SearchOptions;
         }
         set
         {
            if (value == null) throw new ArgumentNullException(Messages.MESSAGE_PROPERTY_CANNOT_BE_NULL);
            m_SearchOptions = value;
         }
      }

      /// <summary>
      /// Defines whether folders are to be considered on calculation of FileSize and FileCount.
      /// If true, folder-filesizes are counted recursivley.
      /// </summary>
      [Category("ShellBrowser"), Description("True if the TotalFileSize and TotalFileCount should include folders." +
                                          "Warning: FileSize/FileCount are calculated in a background-thread, so the correct result may take some time" +
                                          " if the 'file' is a folder and files are located in it's subfolders (recursive calculation). In that case, the " +
                                          "default value -1 is returned if the calculation could not finish in time."), DefaultValue(false)]
      public bool CountFolders
      {
         get
         {
            return m_FileSizeCountIncludeFolders;
         }
         set
         {
            m_FileSizeCountIncludeFolders = value;
         }
      }

      /// The number of files in the FileList. Notice: files within folders will be counted, too.
      [Category("ShellBrowser"), Description("This property returns the number of files in the FileList. If the FileList contains " +
                                          "folders the files in those particular folders are also counted.")]
      public int TotalFileCount
      {
         get
         {
            RefreshFileCountAndSize();
            return m_TotalFileCount;
         }
      }

      /// <summary>
      /// The total Size of all files in the FileList. Notice that the size of folders is calculated recursively.
      /// </summary>
      [Category("ShellBrowser"), Description("This property returns the size of all files in the FileList. If the FileList contains " +
                                          "folders, the foldersize is determined recursively.")]
      public long TotalFileSize
      {
         get
         {
            RefreshFileCountAndSize();
            return m_TotalFileSize;
         }
      }

      /// <summary>
      /// Recalculates the FileCount and FileSize of all items in the list.
      /// FileCount - and Filesize - Operation can be long-lasting.
      /// </summary>
      public void RefreshFileCountAndSize()
      {
         if (m_IsBusy || this.Disposing || this.IsDisposed) return;
         if (IsEmpty()) return;
         
         if (this.InvokeRequired)
         {
            this.Invoke(new MethodInvoker(delegate { this.RefreshFileCountAndSize(); }));
            return;
         }
         
         m_IsBusy = true;
         try
         {
            m_TotalFileCount = 0;
            m_TotalFileSize = 0;

            foreach (var item in this.Items)
            {
               if (m_FileSizeCountIncludeFolders || !Directory.Exists(item.Path))
               {
                  item.CompleteDetails(this);
                  m_TotalFileCount += item.FileCount;
                  m_TotalFileSize += item.FileSize;
               }
            }
            this.RaiseSizeOrCountRefreshed();
         }
         finally
         {
            m_IsBusy = false;
         }
      }

      // returns the index of the 'in folder'-column
      [Browsable(false)]
      public long InFolderColumnIndex
      {
         get { return m_InFolderColumnIndex; }
      }

      protected override void Dispose(bool disposing)
      {
         if (this.m_Searcher != null)
         {
            // otherwise silent exceptions are thrown in the background if the owner already doesn't exist anymore
            this.m_Searcher.CancelSearch();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Compare-Method for sorting.
      /// </summary>
      [Description("Compare two LIST_ITEM objects with their ItemIdList with each other. User added columns will be compared by the Text property of the ShellListItems.")]
      public override int Compare(Object x, Object y)
      {
         if (SortColumn < 0)
            return 0;

         FileListItem lixi = x as FileListItem;
         FileListItem liyi = y as FileListItem;
         if (lixi == null || liyi == null)
            return 0;

         if (!IsCustomColumn(SortColumn))
         {
            // if NO local column-sort -> check if item-not-found (happens on
            // changenotify) -> dont call shell-functions, since we would crash..

            // sorting is done by the value of the sort-column
            if (!IsColumnVisible(SHCOLUMNID.ShellColumnParentFolder) || SortColumn != InFolderColumnIndex)
            {
               if (!lixi.RelativeItemIdList.IsInvalid && !liyi.RelativeItemIdList.IsInvalid)
               {
                  this.ShellBrowser.SpecialFolder = ShellFolder.Desktop;

                  if (this.Sorting == SortOrder.Ascending)
                     return this.ShellBrowser.CompareIdLists(lixi.RelativeItemIdList, liyi.RelativeItemIdList, this.m_SortColumnShellIndex);
                  else
                     return this.ShellBrowser.CompareIdLists(liyi.RelativeItemIdList, lixi.RelativeItemIdList, this.m_SortColumnShellIndex);
               }
            }
         }

         if (this.SortColumn >= lixi.SubItems.Count || this.SortColumn >= liyi.SubItems.Count)
            return 0;

         if (this.Sorting == SortOrder.Ascending)
         {
            return String.Compare((lixi.SubItems[this.SortColumn]).Text, (liyi.SubItems[this.SortColumn]).Text, StringComparison.CurrentCulture);
         }

         return String.Compare((liyi.SubItems[this.SortColumn]).Text, (lixi.SubItems[this.SortColumn]).Text, StringComparison.CurrentCulture);
      }

      /// <summary>
      /// Adds a single path and checks the item if the bool parameter is true and the 
      /// ShellControlConnection is connected
      /// </summary>
      /// <param name="pPath"></param>
      /// <param name="pChecked"></param>
      public FileListItem Add(string pPath, bool pChecked)
      {
         FileListItem newItem = Add(pPath, pChecked, false);
         if (this.ShellControlConnector != null)
            if (CheckBoxes) CheckBoxHit(newItem.Path);
         return newItem;
      }

      protected override void OnDrawItem(DrawListViewItemEventArgs e)
      {
         e.DrawDefault = true;
         base.OnDrawItem(e);
      }

      /// <summary>
      /// Search for specific files / folders in a single path.
      /// </summary>
      /// <param name="pPath"></param>
      public void Search(string pPath)
      {
         this.Search(pPath, false);
      }

      /// <summary>
      /// Search for specific files / folders in a single path.
      /// </summary>
      public void Search(string pPath, bool pEstimate)
      {
         if (!Directory.Exists(pPath)) throw new ArgumentException(Messages.MESSAGE_NO_VALID_DIRECTORY);

         this.Search(new string[] { pPath }, pEstimate);
      }

      /// <summary>
      /// Searches through multiple paths.
      /// </summary>
      /// <param name="pPaths"></param>
      public void Search(string[] pPaths)
      {
         this.Search(pPaths, false);
      }

      /// <summary>
      /// Searches through multiple paths.
      /// </summary>
      public void Search(string[] pPaths, bool pEstimate)
      {
         this.Search(pPaths, pEstimate, false);
      }


      /// <summary>
      /// Searches through multiple paths.
      /// </summary>
      public void Search(string[] pPaths, bool pEstimate, bool pThrowExceptionOnInvalidPath)
      {
         // find out wheather we have a valid path:
         var dirs = new List<string>();
         foreach (var dir in pPaths)
         {
            if (Directory.Exists(dir))
            {
               dirs.Add(dir);
            }
            else if (pThrowExceptionOnInvalidPath)
            {
               throw new ArgumentException(Messages.MESSAGE_NO_VALID_DIRECTORY);
            }
         }

         pPaths = dirs.ToArray();

         if (this.AutomaticRefresh)
         {
            this.ShellChangeNotifier.Directories.Clear();
            foreach (var dir in pPaths)
            {
               this.ShellChangeNotifier.Directories.Add(dir);
            }
            this.ShellChangeNotifier.Recursive = this.SearchOptions.RecursiveSearch;
            this.ShellChangeNotifier.Change += new EventHandler<ChangeNotificationEventArgs>(this.OnShellChanged);
         }

         // save the sort-column-index (will be sorted afterwards)
         m_SearchColumn = SortColumn;

         // cancel a search still running, then create a new searchworker
         this.SearchCancel();
         var searchWorker = new System.ComponentModel.BackgroundWorker();
         searchWorker.WorkerReportsProgress = true;
         searchWorker.WorkerSupportsCancellation = true;
         searchWorker.ProgressChanged += this.OnSearchProgressReported;
         searchWorker.RunWorkerCompleted += this.OnSearchWorkerCompleted;
         m_SearchWorker = searchWorker;

         byte searchMode = (byte)(pEstimate ? 2 : 0);
         this.m_Searcher = new FileSearcher(m_SearchOptions, pPaths, searchWorker, this, searchMode);
         this.m_Searcher.SearchException += this.SearchExceptionHandler;
         // start now
         m_Searcher.StartSearch();
      }

      void SearchExceptionHandler(object sender, SearchExceptionEventArgs e)
      {
         if (this.SearchExceptionOccurred != null)
         {
            this.SearchExceptionOccurred(sender, e);
         }
      }        

      internal void OnShellChanged(object sender, ChangeNotificationEventArgs args)
      {
         // folder events are irrelevant when only files are searched
         if ((args.Event & (NotificationEvents.FolderCreate | NotificationEvents.FolderDelete | NotificationEvents.FolderUpdate | NotificationEvents.FolderRename)) != 0
            && this.SearchOptions.FilesOnly) return;

         var fm = this as IFileMatcher;
         switch (args.Event)
         {
            case NotificationEvents.FolderRename:
            case NotificationEvents.FileRename:
               if (this.Remove(args.Path1) != null)
               {
                  if (fm.FileMatches(this.m_SearchOptions, args.Path2)) this.Add(args.Path2);
               }
               break;

            case NotificationEvents.FileDelete:
            case NotificationEvents.FolderDelete:
               this.Remove(args.Path1);
               break;

            default:
               break;

         }
      }

      /// <summary>
      /// Cancels the search operation.
      /// </summary>
      public void SearchCancel()
      {
         if (m_Searcher != null) m_Searcher.CancelSearch();
      }

      // Gets Called after Filecount and Filesize refreshed
      internal void RaiseSizeOrCountRefreshed()
      {
         if (this.SizeOrCountRefreshed != null)
         {
            this.SizeOrCountRefreshed(this, new EventArgs());
         }
      }

      // Gets called when SearchWorker.ReportProgress has been called (new Items)
      internal void OnSearchProgressReported(System.Object sender, ProgressChangedEventArgs e)
      {
         if (sender != m_SearchWorker) return;
         // furthermore the pending-items are inserted here
         var args = e.UserState as SearchProgressChangedEventArgs;
         if (args.MatchCount > 0)
         {
            this.BeginUpdate();
            this.m_Searcher.CopyResultsTo(this);
            this.EndUpdate();
         }

         // forward message to external user
         OnSearchProgressChanged(args);
      }

      // gets called when SearchWorker has finished, has been cancelled or has exited throwing an exception
      internal void OnSearchWorkerCompleted(System.Object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
      {
         if (sender != m_SearchWorker) return;
         SearchCompletedEventArgs args = null;

         if (e.Error != null)
         {
            args = new SearchCompletedEventArgs(e.Error);
         }
         else if (e.Cancelled)
         {
            args = new SearchCompletedEventArgs(e.Cancelled);
            // delete remaining but not yet inserted items.
            this.m_Searcher.ClearPendingFiles();
         }
         else
         {
            // insert not-yet inserted items..
            this.m_Searcher.CopyResultsTo(this);
            args = new SearchCompletedEventArgs();
         }

         if (this.m_SearchColumn >= 0)
         {
            SortColumn = this.m_SearchColumn;
            this.m_SearchColumn = -1;
         }

         // forward message to external user
         OnSearchCompleted(args);
      }

      /// <summary>
      /// A file matches all criterions in the SearchOptions. (The Filesize is not taken into account, since the Filesize can be refreshed after the search).
      /// </summary>
      public virtual bool FileMatches(SearchOptions p_SearchOptions, String filename)
      {
         if (p_SearchOptions == null) throw new ArgumentNullException(Messages.MESSAGE_ARGUMENT_NULL_SPECIFIED + "SearchOptions");

         // first, check whether the creationtime, accesstime, writetime is ok.
         bool ok = true;
         try
         {
            if (p_SearchOptions.CreationInterval != null)
               ok &= p_SearchOptions.CreationInterval.IsInInterval(File.GetCreationTime(filename));
            if (p_SearchOptions.AccessInterval != null)
               ok &= p_SearchOptions.AccessInterval.IsInInterval(File.GetLastAccessTime(filename));
            if (p_SearchOptions.LastWriteInterval != null)
               ok &= p_SearchOptions.LastWriteInterval.IsInInterval(File.GetLastWriteTime(filename));
         }
         // in case of these exceptions -> 'no match'
         catch (System.ArgumentNullException)
         {
            ok = false;
         }
         catch (System.UnauthorizedAccessException)
         {
            ok = false;
         }
         catch (System.NotSupportedException)
         {
            ok = false;
         }
         catch (FileNotFoundException)
         {
            ok = false;
         }

         // raise onFileMatch-Event
         FileMatchEventArgs args = new FileMatchEventArgs(filename);
         args.FileMatchesSearchCriterion = ok;
         this.OnFileMatches(args);

         return args.FileMatchesSearchCriterion;
      }

      /// <summary>
      /// Fires when a shell command is to be executed, e.g. via the context menu.
      /// The execution can be permitted by modifying the BeforeShellCommandEventArgs.
      /// </summary>
      [Category("ShellBrowser"), Description("This event is fired when a shell command is to be executed, ie. via the context menu" +
                                          "It is possible to permit the execution of the shell command by modifying the BeforeShellCommandEventArgs")]
      public event EventHandler<BeforeShellCommandEventArgs> BeforeShellCommand
      {
         add
         {
            this.ShellBrowser.BeforeShellCommand += value;
         }
         remove
         {
            this.ShellBrowser.BeforeShellCommand -= value;
         }
      }

      protected void OnFileMatches(FileMatchEventArgs p_EventArgs)
      {
         if (this.SearchFileMatches == null) return;

         this.SearchFileMatches(this, p_EventArgs);
      }

      protected void OnSearchCompleted(SearchCompletedEventArgs p_EventArgs)
      {
         if (this.SearchCompleted == null) return;
         this.SearchCompleted(this, p_EventArgs);
      }

      protected void OnSearchProgressChanged(SearchProgressChangedEventArgs p_EventArgs)
      {
         if (this.SearchProgressChanged != null)
            this.SearchProgressChanged(this, p_EventArgs);
      }

      /// <summary>
      /// Initializes all columns (based on the Microsoft-unique shell column-Indexes)
      /// </summary>    
      protected override void InitColumns()
      {
         // is disallowed for certain reasons..
         if (ColumnsInitialized || View != View.Details || IsInitializing || DesignMode) return;
         this.ShellBrowser.SpecialFolder = ShellFolder.Personal;
         if (!this.ShellBrowser.CheckIfValid(false, true))
         {
            this.ShellBrowser.Folder = System.IO.Path.GetTempPath();
            if (!this.ShellBrowser.CheckIfValid(false, true))
            {
               return;
            }
         }
         if (GetSavedColumnWidth(m_LastSpecialFolder, Cysaren.Shell.ShellBrowser.MAX_COLUMNS) != 1)
         {
            m_LastSpecialFolder = this.ShellBrowser.SpecialFolder;

            // default setting: filename, folder and size
            m_UsedShColumnIds[this.ShellBrowser.GetIndexOfShColumnID(SHCOLUMNID.ShellColumnName)] = SHCOLUMNID.ShellColumnName;

            // parent folder (the 'in folder')
            m_UsedShColumnIds[this.ShellBrowser.GetIndexOfShColumnID(SHCOLUMNID.ShellColumnParentFolder)] = SHCOLUMNID.ShellColumnParentFolder;
            m_InFolderColumnIndex = 1;

            // size if not a dir
            m_UsedShColumnIds[this.ShellBrowser.GetIndexOfShColumnID(SHCOLUMNID.ShellColumnSize)] = SHCOLUMNID.ShellColumnSize;
            if (Cysaren.Shell.ShellBrowser.IsVistaOrLater)
               m_UsedShColumnIds[this.ShellBrowser.GetIndexOfShColumnID(SHCOLUMNID.ShellColumnElementType)] = SHCOLUMNID.ShellColumnElementType;
            else
               m_UsedShColumnIds[this.ShellBrowser.GetIndexOfShColumnID(SHCOLUMNID.ShellColumnType)] = SHCOLUMNID.ShellColumnType;

            m_UsedShColumnIds[this.ShellBrowser.GetIndexOfShColumnID(SHCOLUMNID.ShellColumnWriteTime)] = SHCOLUMNID.ShellColumnWriteTime;
         }

         StoreColumnWidths();

         int maxColumn = 0;

         BeginUpdate();
         try
         {
            ClearColumns(false);

            int localIndex = 0;

            while (localIndex <= MaxLocalColumnIndex)
            {
               int shellIndex = this.ShellBrowser.GetIndexOfShColumnID(SHCOLUMNID.ShellColumnParentFolder);
               if (localIndex == m_InFolderColumnIndex && shellIndex >= 0 && !m_UsedShColumnIds[shellIndex].Equals(SHCOLUMNID.ShellColumnInvalid))
               {
                  if (shellIndex > maxColumn) maxColumn = shellIndex;
                  this.AddShellColumn(shellIndex);
               }

               if (m_UsedShColumnIds[localIndex].Equals(SHCOLUMNID.ShellColumnInvalid) || m_UsedShColumnIds[localIndex].Equals(SHCOLUMNID.ShellColumnParentFolder))
               {
                  localIndex++;
                  continue;
               }

               shellIndex = this.ShellBrowser.GetIndexOfShColumnID(m_UsedShColumnIds[localIndex]);
               AddShellColumn(shellIndex);
               if (shellIndex > maxColumn) maxColumn = shellIndex;

               localIndex++;
               if (View != View.Details) break; // just one column
            }

         }
         finally
         {
            MaxLocalColumnIndex = maxColumn;
            UpdateSavedColumnWidth(m_LastSpecialFolder, Cysaren.Shell.ShellBrowser.MAX_COLUMNS, 1);

            ColumnOrder = this.GetColumnOrder();
            ColumnsInitialized = (Columns.Count > 0);

            EndUpdate();
         }

         OnCreateColumns();
      }

      /// <summary>
      /// Toggles column visibility
      /// </summary>    
      /// <param name="p_ColID">Column ID to toggle</param>
      /// <param name="visible">Is column visible</param>
      /// <returns>SubItem index of column if column is visible after toggling. -1 otherwise</returns>
      public override int SetColumnVisibility(SHCOLUMNID p_ColID, bool visible)
      {
         if (!visible) return base.SetColumnVisibility(p_ColID, visible);

         int param = shellBrowserInstance.GetIndexOfShColumnID(p_ColID);
         if (param < 0) return -1;

         if (m_UsedShColumnIds[param].Equals(SHCOLUMNID.ShellColumnInvalid))
         {
            m_UsedShColumnIds[param] = p_ColID;
            if (param > MaxLocalColumnIndex) MaxLocalColumnIndex = param;
            UpdateSavedColumnWidth(shellBrowserInstance.SpecialFolder, param, 0);

            if (Items.Count == 0)
            {
               ColumnsInitialized = false;
               InitColumns();
            }
            else
            {
               int InsertIndex = 0; // where to insert the column

               // look for the InsertIndex
               if (m_InFolderColumnIndex > 0 && p_ColID.Equals(SHCOLUMNID.ShellColumnParentFolder))
               {
                  InsertIndex = m_InFolderColumnIndex;
               }
               else
                  for (InsertIndex = 0; InsertIndex < Columns.Count && InsertIndex < NumShellColumns && ((int)Columns[ColumnOrder[InsertIndex]].Tag < param || InsertIndex == m_InFolderColumnIndex); InsertIndex++) ;
               // first look for this position
               AddShellColumn(param, 0, InsertIndex);

               // and now fill with contents
               this.ColumnOrder = this.GetColumnOrder();
               for (int i = 0; i < Items.Count; i++)
               {
                  if (Items[i].ColumnInfoAvailable)
                  {
                     if (PathCollection.IsDrive(Items[i].FullPath))
                     {
                        Items[i].FillSubitems(InsertIndex);
                     }
                     else
                     {
                        shellBrowserInstance.ItemIdList = Items[i].RelativeItemIdList;
                        Items[i].SubItems.Add(shellBrowserInstance.GetColumnText(param, false));
                     }
                  }
               }
            }
         }
         return this.GetIndexOfShColumnId(p_ColID);
      }

      /// <summary>
      /// Acquire details for a given ListItem (Size, Filecount and Filesize)
      /// </summary>
      protected override void CompleteDetails(FileListItem aItem)
      {
         if (aItem == null) throw new ArgumentNullException(Messages.MESSAGE_ARGUMENT_NULL_SPECIFIED + "aItem");

         var fileList = aItem.ListView as FileList;
         if (fileList != null) aItem.FillSubitems();

         aItem.CompleteDetails(this);
      }

      /// <summary>
      /// Displays the headermenu
      /// </summary>
      protected override void DisplayHeaderContextMenu(object sender)
      {
         if (HeaderMenuStrip != null)
         {
            // Query whether "ParentFolder-item" already exists
            if (!m_InFolderColumnIndexPopupItemExists && m_InFolderColumnIndex >= 0)
            {
               var cmd_ParentFolder = new ColumnMenuItem(this.shellBrowserInstance.GetColumnText(SHCOLUMNID.ShellColumnParentFolder, true));
               cmd_ParentFolder.CheckOnClick = true;
               cmd_ParentFolder.Checked = IsColumnVisible(SHCOLUMNID.ShellColumnParentFolder);
               cmd_ParentFolder.Click += this.OnHeaderContextMenuClick;
               cmd_ParentFolder.SetColumnId(SHCOLUMNID.ShellColumnParentFolder);
               HeaderMenuStrip.Items.Insert(m_InFolderColumnIndex, cmd_ParentFolder);
               m_InFolderColumnIndexPopupItemExists = true;
            }
            base.DisplayHeaderContextMenu(sender);
         }
      }
   }
}
