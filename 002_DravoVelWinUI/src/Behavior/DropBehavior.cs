/*
 * Lets a UI element accept dropped files and hand their paths to a bound command. DragEnter checks
 * the file extensions against a fixed list and the per-type enable flags, then sets _canDrop and
 * publishes notifications. DragOver lazily creates one adorner that shows the dragged item's name,
 * and moves it to the cursor. DragLeave hides or removes that adorner. Drop removes it and runs
 * DropCommand only if DragEnter accepted the files. _canDrop and dragControlAdorner carry state
 * between these handlers, so a drop proceeds only after an approving DragEnter.
 */
using DravoVel.Framework;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Entity;
using Microsoft.Xaml.Behaviors;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace DravoVel.WinUI.Behavior
{
    internal class DropBehavior : Behavior<UIElement>
    {
        /// <summary>
        /// Each of the five enable flags defaults to true. Setting one to false makes DragEnter
        /// reject any drag that contains that type's extensions, even if the other files are
        /// allowed.
        /// </summary>
        public static readonly DependencyProperty IsEnableWordProperty =
            DependencyProperty.Register(nameof(IsEnableWord), typeof(bool), typeof(DropBehavior), new PropertyMetadata(true));

        public static readonly DependencyProperty IsEnablePPTProperty =
           DependencyProperty.Register(nameof(IsEnablePPT), typeof(bool), typeof(DropBehavior), new PropertyMetadata(true));

        public static readonly DependencyProperty IsEnablePDFProperty =
           DependencyProperty.Register(nameof(IsEnablePDF), typeof(bool), typeof(DropBehavior), new PropertyMetadata(true));

        public static readonly DependencyProperty IsEnableTxtProperty =
           DependencyProperty.Register(nameof(IsEnableTxt), typeof(bool), typeof(DropBehavior), new PropertyMetadata(true));

        public static readonly DependencyProperty IsEnableMailProperty =
          DependencyProperty.Register(nameof(IsEnableMail), typeof(bool), typeof(DropBehavior), new PropertyMetadata(true));

        public bool IsEnableWord
        {
            get { return (bool)GetValue(IsEnableWordProperty); }
            set { SetValue(IsEnableWordProperty, value); }
        }

        public bool IsEnablePPT
        {
            get { return (bool)GetValue(IsEnablePPTProperty); }
            set { SetValue(IsEnablePPTProperty, value); }
        }

        public bool IsEnablePDF
        {
            get { return (bool)GetValue(IsEnablePDFProperty); }
            set { SetValue(IsEnablePDFProperty, value); }
        }

        public bool IsEnableTxt
        {
            get { return (bool)GetValue(IsEnableTxtProperty); }
            set { SetValue(IsEnableTxtProperty, value); }
        }

        public bool IsEnableMail
        {
            get { return (bool)GetValue(IsEnableMailProperty); }
            set { SetValue(IsEnableMailProperty, value); }
        }

        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.Register(nameof(DropCommand), typeof(ICommand), typeof(DropBehavior), new PropertyMetadata(null));


        /// <summary>
        /// This value is overwritten with the dropped string[] on every accepted file drop, so any
        /// value bound here is replaced at that point.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(DropBehavior), new PropertyMetadata(null));

        public ICommand DropCommand
        {
            get { return (ICommand)GetValue(DropCommandProperty); }
            set { SetValue(DropCommandProperty, value); }
        }
        // 添加CommandParameter属性
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// DragEnter lowercases extensions before checking them, so ".PDF" matches ".pdf". Any
        /// other extension is unsupported, including the empty one that Path.GetExtension returns
        /// for a file without an extension.
        /// </summary>
        private static readonly string[] supportedFormat = new[]
        {
            ".doc", ".docx", ".ppt", ".pptx", ".txt", ".pdf", ".msg"
        };

        /// <summary>
        /// Only DragEnter sets this to true. DragLeave and the end of Drop clear it, and Drop does
        /// nothing while it is false.
        /// </summary>
        private bool _canDrop = false;
        protected override void OnAttached()
        {
            Logs.Log("DropBehavior OnAttached");
            base.OnAttached();
            AssociatedObject.DragEnter += AssociatedObject_DragEnter;
            AssociatedObject.DragOver += AssociatedObject_DragOver;
            AssociatedObject.DragLeave += AssociatedObject_DragLeave;
            AssociatedObject.Drop += AssociatedObject_Drop;
            AssociatedObject.GiveFeedback += AssociatedObject_GiveFeedback;
        }

        /// <summary>
        /// Marks the feedback event as handled on the associated element.
        /// </summary>
        private void AssociatedObject_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// A single adorner is reused across DragOver calls. It is null until first created and is
        /// set back to null whenever it is removed from the layer.
        /// </summary>
        private DragControlAdorner dragControlAdorner;

        private void AssociatedObject_DragOver(object sender, DragEventArgs e)
        {
            // Any exception in this handler is caught and ignored, so the drag continues without
            // the adorner update.
            try
            {
                AdornerLayer dragAdornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                if (dragAdornerLayer != null)
                {
                    Point dragAdornerPos = e.GetPosition(AssociatedObject);
                    var adorners = dragAdornerLayer.GetAdorners(AssociatedObject);
                    // The adorner is created and added only when none exists yet or the layer
                    // holds none for this element. Later DragOver calls only show it and move it.
                    if (dragControlAdorner == null || adorners == null)
                    {
                        //添加
                        if (e.Data.GetData(typeof(KnowledgeModel)) is KnowledgeModel)
                        {
                            KnowledgeModel knowledgeModel = e.Data.GetData(typeof(KnowledgeModel)) as KnowledgeModel;
                            dragControlAdorner = new DragControlAdorner(AssociatedObject, dragAdornerPos, knowledgeModel.DocumentName);
                        }
                        else
                        {
                            string[] dropFilePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
                            if (dropFilePaths != null && dropFilePaths.Length > 0)
                            {
                                string text = Path.GetFileName(dropFilePaths[0]);
                                dragControlAdorner = new DragControlAdorner(AssociatedObject, dragAdornerPos, text);
                            }
                        }
                        //添加
                        dragAdornerLayer.Add(dragControlAdorner);
                    }
                    // DragLeave only hides the adorner for KnowledgeModel drags, so re-entering
                    // the element has to make it visible again before moving it.
                    dragControlAdorner.Visibility = Visibility.Visible;    //消除bug
                    dragControlAdorner.SetControlLocation(dragAdornerPos);
                }
                Logs.Log("DropBehavior AssociatedObject_DragOver");
            }
            catch
            {

            }
        }

        protected override void OnDetaching()
        {
            Logs.Log("DropBehavior OnDetaching");
            base.OnDetaching();
        }

        private void AssociatedObject_DragEnter(object sender, DragEventArgs e)
        {
            Logs.Log($"DropBehavior AssociatedObject_DragEnter");
            // Drags without file data leave _canDrop unchanged and publish nothing here.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Collects distinct lowercased extensions. For ["a.DOCX", "b.docx", "c.png"] this
                // gives [".docx", ".png"], and ".png" marks the drag as a format error.
                var dropFileExtions = ((string[])e.Data.GetData(DataFormats.FileDrop)).Select(p => Path.GetExtension(p).ToLower()).Distinct().ToArray();
                var isFormatError = dropFileExtions.Any(p => !supportedFormat.Contains(p));
                // The toast appears only for unsupported extensions. A supported type turned off
                // by its flag is rejected without a toast.
                if (isFormatError)
                {
                    ToastModel toastModel = new ToastModel();
                    toastModel.ToastType = Model.Enums.ToastType.Warm;
                    toastModel.Content = StringResources.KnowBase_LiMit_DocType;
                    EventAggregator.Instance.Publish("Notify_ShowToast", toastModel);
                }
                // && binds tighter than ||, so each clause reads as "type disabled and that
                // extension present".
                if (isFormatError ||
                    !IsEnableWord && dropFileExtions.Contains(".doc") ||
                    !IsEnableWord && dropFileExtions.Contains(".docx") ||
                    !IsEnablePPT && dropFileExtions.Contains(".ppt") ||
                    !IsEnablePPT && dropFileExtions.Contains(".pptx") ||
                    !IsEnableTxt && dropFileExtions.Contains(".txt") ||
                    !IsEnablePDF && dropFileExtions.Contains(".pdf") ||
                    !IsEnableMail && dropFileExtions.Contains(".msg"))
                {
                    Logs.Log($"DropBehavior AssociatedObject_DragEnter Format error");
                    _canDrop = false;
                    return;
                }
                Logs.Log($"DropBehavior AssociatedObject_DragEnter Can drop");
                _canDrop = true;
                // Tells listeners a file drag is active. DragLeave and an executing Drop later
                // publish false.
                EventAggregator.Instance.Publish("Notify_KBDragTask", true);
            }
        }

        private void AssociatedObject_DragLeave(object sender, DragEventArgs e)
        {
            AdornerLayer dragAdornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
            //消除Bug
            if (dragAdornerLayer != null && dragControlAdorner != null)
            {
                dragControlAdorner.Visibility = Visibility.Hidden;
            }
            // For a KnowledgeModel drag the hidden adorner is kept for reuse by DragOver. For any
            // other drag it is removed and nulled, so the next DragOver builds a new one with the
            // current label.
            if (!(e.Data.GetData(typeof(KnowledgeModel)) is KnowledgeModel))
            {
                if (dragAdornerLayer != null && dragControlAdorner != null)
                {
                    dragAdornerLayer.Remove(dragControlAdorner);
                    dragControlAdorner = null;
                }
            }
            Logs.Log($"DropBehavior AssociatedObject_DragLeave");
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects |= DragDropEffects.None;
                e.Handled = true;
            }
            // Runs on every leave, whatever the data, so the drag-active notice and _canDrop are
            // both reset.
            EventAggregator.Instance.Publish("Notify_KBDragTask", false);
            _canDrop = false;
        }

        private void AssociatedObject_Drop(object sender, DragEventArgs e)
        {
            // The adorner is removed and the reset notice is published before the _canDrop check,
            // so rejected drops also clear the drag visuals.
            AdornerLayer dragAdornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
            if (dragAdornerLayer != null && dragControlAdorner != null)
            {
                dragAdornerLayer.Remove(dragControlAdorner);
                dragControlAdorner = null;
            }
            EventAggregator.Instance.Publish("Notify_KBResetAdnor", true);
            Logs.Log($"DropBehavior AssociatedObject_Drop");
            if (!_canDrop)
            {
                return;
            }
            if (AssociatedObject == null)
            {
                return;
            }
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                //准备操作
                Logs.Log($"DropBehavior AssociatedObject_Drop Drop");
                // The paths are stored even when DropCommand is null. In that case nothing
                // executes, and _canDrop is still cleared below.
                CommandParameter = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (DropCommand != null)
                {
                    Logs.Log($"DropBehavior AssociatedObject_Drop Command execute");
                    // Listeners are told the drag has ended before the command runs.
                    EventAggregator.Instance.Publish("Notify_KBDragTask", false);
                    DropCommand.Execute(CommandParameter);
                }
            }
            _canDrop = false;
        }
    }
}
