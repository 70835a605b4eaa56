// Stand-in for the DevExpress.Mvvm.DataAnnotations attributes that steer ViewModelSource's POCO subclass.
using System;

namespace DevExpress.Mvvm.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public class POCOViewModelAttribute : Attribute
    {
    }

    /// <summary>Names the method the POCO subclass calls after the property changes.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BindablePropertyAttribute : Attribute
    {
        public string OnPropertyChangedMethodName { get; set; }
    }

    /// <summary>[Command(false)] keeps a public method from being exposed as an XCommand property.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public CommandAttribute(bool isCommand)
        {
            IsCommand = isCommand;
        }

        public bool IsCommand { get; }
    }
}
