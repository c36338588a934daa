/*
 * Registers an Int32 attached property named "Id", so any WPF element can carry a number that is
 * read and written through the static GetId and SetId accessors.
 */
using System;
using System.Windows;

namespace media_transporter2.GUI
{
    public static class AttachedIdExtension
    {
        public static readonly DependencyProperty IdProperty =
            DependencyProperty.RegisterAttached(
                "Id", // 添付プロパティの名前
                typeof(Int32), // 添付プロパティの型
                typeof(AttachedIdExtension)); // できあがる添付プロパティを保持するクラスの型

        public static Int32 GetId(DependencyObject obj)
        {
            // An element whose Id was never set returns the Int32 default of 0, so this cast also
            // succeeds on unset elements.
            return (Int32)obj.GetValue(IdProperty);
        }
        public static void SetId(DependencyObject obj, Int32 value)
        {
            obj.SetValue(IdProperty, value);
        }
    }
}
