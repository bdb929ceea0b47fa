/*
 * Shows the current folder as a row of breadcrumb entries and keeps short undo and redo histories
 * of earlier folders. Setting CurrentFolder, from code or a binding, rebuilds FolderList from the
 * drive root down to that folder. The collection-changed handlers on FolderList, the undo list and
 * the redo list then refresh CanNavigateParent, CanUndo and CanRedo for the view to bind to.
 * SetFolderAndPushUndo and a breadcrumb click push the deepest entry of FolderList onto the undo
 * list, so FolderList must already hold at least one entry. The back button does not change
 * folders itself; it hands the parent path to BackToUpperCommand.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DravoVel.Framework;

namespace DravoVel.WinUI.Controls
{
    public partial class FolderExplorer : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by SetFolderAndPushUndo with the new path, after CurrentFolder has been set and
        /// the breadcrumbs rebuilt.
        /// </summary>
        public event Action<string> FolderChangedEvent;
        public event Action NavigateThisPCEvent;
        /// <summary>
        /// Static, so one lock is shared by every FolderExplorer instance. The undo and redo change
        /// handlers use it.
        /// </summary>
        private static readonly object _sLock = new object();

        /// <summary>
        /// BackBtn_Click executes this with the parent folder's full path, or null when the current
        /// folder is a root.
        /// </summary>
        public static readonly DependencyProperty BackToUpperCommandProperty =
            DependencyProperty.Register(nameof(BackToUpperCommand), typeof(ICommand), typeof(FolderExplorer), new PropertyMetadata(null));
        public ICommand BackToUpperCommand
        {
            get => (ICommand)GetValue(BackToUpperCommandProperty);
            set => SetValue(BackToUpperCommandProperty, value);
        }

        /// <summary>
        /// Kept in step with the undo list by UndoList_CollectionChanged: true while the list holds
        /// at least one entry.
        /// </summary>
        public static readonly DependencyProperty CanUndoProperty =
            DependencyProperty.Register(nameof(CanUndo), typeof(bool), typeof(FolderExplorer), new PropertyMetadata(false));
        public bool CanUndo
        {
            get => (bool)GetValue(CanUndoProperty);
            set => SetValue(CanUndoProperty, value);
        }

        public static readonly DependencyProperty CanRedoProperty =
            DependencyProperty.Register(nameof(CanRedo), typeof(bool), typeof(FolderExplorer), new PropertyMetadata(false));
        public bool CanRedo
        {
            get => (bool)GetValue(CanRedoProperty);
            set => SetValue(CanRedoProperty, value);
        }

        /// <summary>
        /// True while FolderList holds two or more entries, that is, while the current folder has a
        /// parent.
        /// </summary>
        public static readonly DependencyProperty CanNavigateParentProperty =
            DependencyProperty.Register(nameof(CanNavigateParent), typeof(bool), typeof(FolderExplorer), new PropertyMetadata(false));
        public bool CanNavigateParent
        {
            get => (bool)GetValue(CanNavigateParentProperty);
            set => SetValue(CanNavigateParentProperty, value);
        }

        /// <summary>
        /// Oldest entry at index 0 and newest at the end, capped at _undoRedoCapacity entries.
        /// </summary>
        private ObservableCollection<FolderPathData> _undoList; // 记录操作之前的文件夹
        private ObservableCollection<FolderPathData> _redoList; // 记录点击了undo的前一个
        private ObservableCollection<FolderPathData> _folderList;
        public ObservableCollection<FolderPathData> FolderList
        {
            get => _folderList;
            set
            {
                _folderList = value;
                OnPropertyChanged(nameof(FolderList));
            }
        }

        /// <summary>
        /// The change callback runs only when the value actually differs, so assigning the same
        /// path again does not rebuild the breadcrumbs.
        /// </summary>
        public static readonly DependencyProperty CurrentFolderProperty =
            DependencyProperty.Register(
                nameof(CurrentFolder), typeof(string), typeof(FolderExplorer),
                new PropertyMetadata(null, OnCurrentFolderChanged));
        public string CurrentFolder
        {
            get => (string)GetValue(CurrentFolderProperty);
            set => SetValue(CurrentFolderProperty, value);
        }

        private static void OnCurrentFolderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FolderExplorer explorer)
            {
                explorer.OnCurrentFolderChanged();
            }
        }

        /// <summary>
        /// When a list already holds 10 entries, pushing an 11th drops the entry at index 0.
        /// </summary>
        private int _undoRedoCapacity = 10; // undo/redo 容量，可变
        /// <summary>
        /// The handlers are attached to these particular collections. A collection assigned later
        /// through the FolderList setter does not get FolderList_CollectionChanged attached.
        /// </summary>
        public FolderExplorer()
        {
            InitializeComponent();

            FolderList = new ObservableCollection<FolderPathData>();
            FolderList.CollectionChanged += FolderList_CollectionChanged;

            _undoList = new ObservableCollection<FolderPathData>();
            _undoList.CollectionChanged += UndoList_CollectionChanged;

            _redoList = new ObservableCollection<FolderPathData>();
            _redoList.CollectionChanged += RedoList_CollectionChanged;
        }

        /// <summary>
        /// Clear raises a collection Reset, so the change handlers also set CanUndo and CanRedo to
        /// false.
        /// </summary>
        public void InitParams()
        {
            CanUndo = false;
            CanRedo = false;
            _undoList?.Clear();
            _redoList?.Clear();
        }

        /// <summary>
        /// For example, when FolderList ends in "Docs", calling this with "D:\\Music" pushes the
        /// Docs entry onto the undo list and then moves to D:\\Music.
        /// </summary>
        public void SetFolderAndPushUndo(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }

            // An empty FolderList makes this index -1, which throws ArgumentOutOfRangeException.
            var lastData = FolderList[FolderList.Count - 1];
            PushUndo(lastData);
            CurrentFolder = folder;
            FolderChangedEvent?.Invoke(CurrentFolder);
        }

        // 监控路径按钮的数量，判断是否可以退到上级目录
        private void FolderList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // "C:\\" yields a single entry, so this is false; "C:\\Data" yields two entries, so it
            // is true.
            if (FolderList == null || FolderList.Count < 2)
            {
                CanNavigateParent = false;
                return;
            }
            CanNavigateParent = true;
        }
        // 监控 undo list 变化
        private void UndoList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            lock (_sLock)
            {
                if (_undoList == null || _undoList.Count <= 0)
                {
                    CanUndo = false;
                    return;
                }
                CanUndo = true;
            }
        }
        // 监控 redo list 变化
        private void RedoList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            lock (_sLock)
            {
                if (_redoList == null || _redoList.Count <= 0)
                {
                    CanRedo = false;
                    return;
                }
                CanRedo = true;
            }
        }

        /// <summary>
        /// An empty path or a folder that does not exist leaves the previous breadcrumbs in place.
        /// </summary>
        public void OnCurrentFolderChanged()
        {
            if (string.IsNullOrEmpty(CurrentFolder) || !Directory.Exists(CurrentFolder))
            {
                return;
            }
            var di = new DirectoryInfo(CurrentFolder);
            if (di == null)
            {
                return;
            }
            FolderList.Clear();
            // Walks from the folder up through its parents, inserting each one at index 0 so the
            // root ends up first. For "C:\\Data\\Docs" the result is "C:\\ > ", "Data > ", "Docs";
            // only the deepest entry has no separator.
            var first = true; // 每个横头后面加 > 符号
            do
            {
                var data = new FolderPathData
                {
                    FolderName = di.Name,
                    FolderFullName = di.FullName,
                    DisplayName = first == true ? di.Name : di.Name + " > " // > 符号
                };
                FolderList.Insert(0, data);
                first = false;
                di = di.Parent;
            } while (di != null);
        }

        // 路径栏样式中系统创建的父按钮，默认功能作废
        private void PathButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button btn))
            {
                return;
            }
            var parentPath = btn.Tag?.ToString();
            if (string.IsNullOrEmpty(parentPath))
            {
                return;
            }
        }
        // 路径 item button
        private void PathItemButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button btn))
            {
                return;
            }
            if (!(btn.DataContext is FolderPathData folderPath))
            {
                return;
            }
            lock (FolderList)
            {
                var lastData = FolderList[FolderList.Count - 1];
                if (IsEqualsFolderPataData(folderPath, lastData))
                {
                    return;
                }
                PushUndo(lastData);
            }
            UpdateFolderPath(folderPath);
        }

        private void UpdateFolderPath(FolderPathData data)
        {
        }

        /// <summary>
        /// Entries are equal when both the name and the full path match, ignoring case.
        /// </summary>
        private bool IsEqualsFolderPataData(FolderPathData data1, FolderPathData data2)
        {
            if(string.Equals(data1.FolderName, data2.FolderName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(data1.FolderFullName, data2.FolderFullName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        // 添加 undo 数据
        private void PushUndo(FolderPathData data)
        {
            // Because the capacity check uses equality, the count stays at or below the capacity
            // as long as entries are only added here.
            lock (_undoList)
            {
                if (data == null)
                {
                    return;
                }
                if (_undoList.Count == _undoRedoCapacity)
                {
                    _undoList.RemoveAt(0);
                }
                _undoList.Add(data);
            }
        }
        // 取最后一条 undo 数据
        private FolderPathData PopUndo()
        {
            lock (_undoList)
            {
                if (_undoList == null || _undoList.Count == 0)
                {
                    return null;
                }
                FolderPathData data = _undoList[_undoList.Count - 1];
                _undoList.Remove(data);

                return data;
            }
        }

        // 添加 redo 数据
        private void PushRedo(FolderPathData data)
        {
            lock (_redoList)
            {
                if (data == null)
                {
                    return;
                }
                if (_redoList.Count == _undoRedoCapacity)
                {
                    _redoList.RemoveAt(0);
                }
                _redoList?.FirstOrDefault(i => string.Equals(i.FolderName, data.FolderName, StringComparison.OrdinalIgnoreCase));
                _redoList.Add(data);
            }
        }
        // 取最后一条 redo 数据
        private FolderPathData PopRedo()
        {
            lock (_redoList)
            {
                if (_redoList == null || _redoList.Count == 0)
                {
                    return null;
                }
                FolderPathData data = _redoList[_redoList.Count - 1];
                _redoList.Remove(data);

                return data;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// DirectoryInfo does not touch the disk here, so this works from the path text alone. At a
        /// root, Parent is null and the command receives null.
        /// </summary>
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(CurrentFolder))
            {
                Logs.Log("FolderExplorer BackBtn_Click Current folder is null");
                return;
            }
            var di = new DirectoryInfo(CurrentFolder);
            Logs.Log("FolderExplorer BackBtn_Click Parent path: " + di.Parent?.FullName);
            BackToUpperCommand.Execute(di.Parent?.FullName);
        }
    }

    /// <summary>
    /// One breadcrumb entry. FolderName and FolderFullName are used for comparisons, and
    /// DisplayName holds the visible text with its separator.
    /// </summary>
    public class FolderPathData
    {
        public string FolderName { get; set; }
        public string FolderFullName { get; set; }
        public string DisplayName { get; set; }
    }
}
