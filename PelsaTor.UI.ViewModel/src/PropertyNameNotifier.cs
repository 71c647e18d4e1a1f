using System;
using System.Linq.Expressions;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Gives the name of a view model's property from a lambda (c => c.Property), so property
    /// change notifications name the property without a string literal.
    /// </summary>
    public sealed class PropertyNameNotifier<T>
    {
        public string PropertyName<TProperty>(Expression<Func<T, TProperty>> property)
        {
            MemberExpression member = property.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property.", "property");
            }
            return member.Member.Name;
        }
    }

    public static class PropertyNameNotifierExtensions
    {
        extension<T>(T viewModel) where T : ViewModelBase
        {
            public PropertyNameNotifier<T> PropertyNameNotifier
            {
                get { return new PropertyNameNotifier<T>(); }
            }
        }
    }
}
