// Stand-in for the DevExpress.Mvvm services the view models declare (message box, dialogs, dispatcher, window), their container and extensions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DevExpress.Mvvm
{
    public enum MessageButton { OK, OKCancel }

    public enum MessageResult { None, OK, Cancel }

    public interface IMessageBoxService
    {
        MessageResult Show(string messageBoxText, string caption, MessageButton button);
    }

    public interface IDialogService
    {
        /// <summary>Shows the view model in a dialog with the given buttons; returns the button pressed.</summary>
        MessageResult ShowDialog(MessageButton dialogButtons, string title, object viewModel);
    }

    public interface IDispatcherService
    {
        void BeginInvoke(Action action);
    }

    public interface ICurrentWindowService
    {
        void Close();
    }

    public interface ICurrentDialogService
    {
    }

    public interface IFileInfo
    {
        string DirectoryName { get; }
        string Name { get; }
    }

    public interface IOpenFileDialogService
    {
        string Title { get; set; }
        string Filter { get; set; }
        bool ShowDialog();
        IFileInfo File { get; }
        IEnumerable<IFileInfo> Files { get; }
    }

    public interface ISaveFileDialogService
    {
        string Title { get; set; }
        string Filter { get; set; }
        int FilterIndex { get; set; }
        string DefaultExt { get; set; }
        string DefaultFileName { get; set; }
        bool ShowDialog();
        IFileInfo File { get; }
        Stream OpenFile();
    }

    public interface IServiceContainer
    {
        void RegisterService(object service);
        T GetService<T>() where T : class;
    }

    public interface ISupportServices
    {
        IServiceContainer ServiceContainer { get; }
    }

    /// <summary>
    /// Services registered for one view model; a view model's container falls back to Default,
    /// where the application registers the services shared by every view model.
    /// </summary>
    public class ServiceContainer : IServiceContainer
    {
        public static readonly ServiceContainer Default = new ServiceContainer(null);

        readonly List<object> _services = new List<object>();
        readonly ServiceContainer _parent;

        public ServiceContainer(ServiceContainer parent)
        {
            _parent = parent;
        }

        public void RegisterService(object service)
        {
            lock (_services)
            {
                _services.RemoveAll(x => x.GetType() == service.GetType());
                _services.Add(service);
            }
        }

        public T GetService<T>() where T : class
        {
            lock (_services)
            {
                T service = _services.OfType<T>().LastOrDefault();
                if (service != null)
                    return service;
            }
            return _parent?.GetService<T>();
        }
    }

    public static class MessageBoxServiceExtensions
    {
        public static MessageResult ShowMessage(this IMessageBoxService service, string messageBoxText, string caption, MessageButton button = MessageButton.OK)
        {
            return service.Show(messageBoxText, caption, button);
        }
    }

    public static class FileDialogServiceExtensions
    {
        public static string GetFullName(this IFileInfo fileInfo)
        {
            return Path.Combine(fileInfo.DirectoryName, fileInfo.Name);
        }

        public static string GetFullFileName(this ISaveFileDialogService service)
        {
            return service.File?.GetFullName();
        }
    }
}
