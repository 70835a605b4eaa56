// Stand-in for the DevExpress.Mvvm.UI services (message box, dispatcher, open/save file dialogs) over the plain WPF and Win32 dialogs; an application registers them in ServiceContainer.Default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace DevExpress.Mvvm.UI
{
    public class MessageBoxService : IMessageBoxService
    {
        public MessageResult Show(string messageBoxText, string caption, MessageButton button)
        {
            MessageBoxResult result = MessageBox.Show(messageBoxText, caption, button == MessageButton.OKCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK);
            return result == MessageBoxResult.OK ? MessageResult.OK : result == MessageBoxResult.Cancel ? MessageResult.Cancel : MessageResult.None;
        }
    }

    public class DispatcherService : IDispatcherService
    {
        public void BeginInvoke(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }
    }

    class FileInfoWrapper : IFileInfo
    {
        public FileInfoWrapper(string path)
        {
            DirectoryName = Path.GetDirectoryName(path);
            Name = Path.GetFileName(path);
        }

        public string DirectoryName { get; }
        public string Name { get; }
    }

    public class OpenFileDialogService : IOpenFileDialogService
    {
        public string Title { get; set; }
        public string Filter { get; set; }
        public IFileInfo File => Files.FirstOrDefault();
        public IEnumerable<IFileInfo> Files { get; private set; } = Enumerable.Empty<IFileInfo>();

        public bool ShowDialog()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Title = Title, Filter = Filter, Multiselect = true };
            bool result = dialog.ShowDialog() == true;
            Files = result ? dialog.FileNames.Select(x => (IFileInfo)new FileInfoWrapper(x)).ToList() : Enumerable.Empty<IFileInfo>();
            return result;
        }
    }

    public class SaveFileDialogService : ISaveFileDialogService
    {
        public string Title { get; set; }
        public string Filter { get; set; }
        public int FilterIndex { get; set; }
        public string DefaultExt { get; set; }
        public string DefaultFileName { get; set; }
        public IFileInfo File { get; private set; }

        public bool ShowDialog()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { Title = Title, Filter = Filter, FilterIndex = FilterIndex, DefaultExt = DefaultExt, FileName = DefaultFileName };
            bool result = dialog.ShowDialog() == true;
            File = result ? new FileInfoWrapper(dialog.FileName) : null;
            return result;
        }

        public Stream OpenFile()
        {
            return new FileStream(File.GetFullName(), FileMode.Create, FileAccess.Write);
        }
    }
}
