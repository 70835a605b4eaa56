// Stand-in for DevExpress.Mvvm.BindableBase: property values kept by name, PropertyChanged raised on change.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DevExpress.Mvvm
{
    public class BindableBase : INotifyPropertyChanged
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T GetProperty<T>(Expression<Func<T>> expression)
        {
            return _values.TryGetValue(GetPropertyName(expression), out object value) ? (T)value : default(T);
        }

        protected bool SetProperty<T>(Expression<Func<T>> expression, T value)
        {
            string name = GetPropertyName(expression);
            if (EqualityComparer<T>.Default.Equals(GetProperty(expression), value))
                return false;
            _values[name] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            return true;
        }

        static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            Expression body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
