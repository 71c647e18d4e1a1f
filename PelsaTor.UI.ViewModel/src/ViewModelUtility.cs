/*
 * Wraps each value of an enum array in an EnumItem, keeping array order, and returns either an
 * ObservableCollection or a plain List of them.
 */
namespace PelsaTor.UI.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public static class ViewModelUtility
    {
        /// <summary>
        /// An empty array gives an empty collection, and a null array throws NullReferenceException
        /// in the foreach.
        /// </summary>
        public static ObservableCollection<EnumItem<TEnum>> CreateEnumItemObservableCollection<TEnum>(TEnum[] enumValues)
        {
            ObservableCollection<EnumItem<TEnum>> result = new ObservableCollection<EnumItem<TEnum>>();
            foreach (TEnum value in enumValues)
            {
                result.Add(new EnumItem<TEnum>(value));
            }
            return result;
        }
        public static List<EnumItem<TEnum>> CreateEnumItemList<TEnum>(TEnum[] enumValues)
        {
            List<EnumItem<TEnum>> result = new List<EnumItem<TEnum>>();
            foreach (TEnum value in enumValues)
            {
                result.Add(new EnumItem<TEnum>(value));
            }
            return result;
        }
    }
}
