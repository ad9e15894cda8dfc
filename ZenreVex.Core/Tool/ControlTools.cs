/*
 * Static helpers for walking the WPF visual tree and for capturing an element as an image. The
 * search methods recurse depth-first through VisualTreeHelper children in child order and match by
 * type T, by Name, or by exact runtime type; a null or empty name matches any element of the type.
 * The image methods render an element into a 96 DPI Pbgra32 RenderTargetBitmap and crop a centred
 * window. That window is either returned as it is or converted to a GDI+ Bitmap and saved to a
 * file.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Bitmap = System.Drawing.Bitmap;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace ZenreVex.Core.Tool
{
    public static class ControlTools
    {
        /// <summary>
        /// 获取子控件数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parentObj"></param>
        /// <returns></returns>
        public static List<T> GetChildObjects<T>(DependencyObject parentObj) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            // The bound i <= count - 1 is the same as i < count; an element with no children skips
            // the loop and yields an empty list.
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parentObj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(parentObj, i);
                // A child of type T is collected and its own subtree is not searched, so a T
                // nested inside another T is left out; only non-matching children are descended
                // into.
                if (child is T)
                {
                    childList.Add((T)child);
                }
                else
                {
                    childList.AddRange(GetChildObjects<T>(child));
                }
            }
            return childList;
        }

        /// <summary>
        /// 根据名称获取子控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parentObj"></param>
        /// <returns></returns>
        public static T GetChildObject<T>(this DependencyObject parentObj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            T grandChild = null;

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parentObj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(parentObj, i);
                // A null or empty name matches the first T found. The search is depth-first, so a
                // child's whole subtree is searched before its next sibling.
                if (child is T && (((T)child).Name == name || string.IsNullOrEmpty(name)))
                {
                    return (T)child;
                }
                else
                {
                    // A T whose name differs still has its subtree searched here, and the first
                    // non-null result ends the whole search.
                    grandChild = GetChildObject<T>(child, name);
                    if (grandChild != null)
                        return grandChild;
                }
            }
            // Null means nothing below parentObj matched; parentObj itself is never tested.
            return null;
        }

        /// <summary>
        /// 获取子控件数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parentObj"></param>
        /// <returns></returns>
        public static List<T> GetChildObjects<T>(DependencyObject parentObj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parentObj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(parentObj, i);
                if (child is T && (((T)child).Name == name || string.IsNullOrEmpty(name)))
                {
                    childList.Add((T)child);
                }
                // Unlike the overload without a name, recursion also runs into matched children,
                // so nested matches are included, each listed before its descendants.
                childList.AddRange(GetChildObjects<T>(child, name));
            }
            return childList;
        }

        /// <summary>
        /// 获取指定名称的父控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="parentName"></param>
        /// <returns></returns>
        public static T GetParentObject<T>(DependencyObject obj, string parentName) where T : FrameworkElement
        {
            // The walk starts at the parent, so obj itself never matches; it climbs until
            // GetParent returns null at the root of the tree.
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                if (parent is T && (((T)parent).Name == parentName || string.IsNullOrEmpty(parentName)))
                {
                    return (T)parent;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }

            return null;
        }


        /// <summary>
        /// 获取子控件数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parentObj"></param>
        /// <returns></returns>
        public static List<T> GetChildObjects<T>(DependencyObject parentObj, Type typename) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parentObj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(parentObj, i);
                // GetType must equal typename exactly, so subclasses of typename are skipped; the
                // is T test still guards the cast, and a typename that is not a T matches nothing.
                if (child is T && child.GetType() == typename)
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child, typename));
            }
            return childList;
        }

        /// <summary>
        /// ImageSource 转位图
        /// </summary>
        /// <param name="imageSource"></param>
        /// <returns></returns>
        public static Bitmap ImageSourceToBitmap(ImageSource imageSource)
        {
            // Converted to the bitmap's 32-bit premultiplied layout, so any source format copies
            // as the right colours.
            var bitMapSource = new FormatConvertedBitmap((BitmapSource)imageSource, PixelFormats.Pbgra32, null, 0);
            // Only BitmapSource inputs work, because the cast above throws InvalidCastException
            // for other ImageSource kinds such as a DrawingImage. The size is taken in pixels.
            var bitMap = new Bitmap(bitMapSource.PixelWidth, bitMapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            var data = bitMap.LockBits(new Rectangle(Point.Empty, bitMap.Size),
                ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole source; the buffer size is height times stride.
            bitMapSource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            // The bits are unlocked before the bitmap is returned, so it can be used or saved; the
            // caller owns the returned Bitmap and disposes it.
            bitMap.UnlockBits(data);
            return bitMap;
        }
        /// <summary>
        /// UI保存成图片
        /// </summary>
        /// <param name="ui"></param>
        /// <returns></returns>
        public static void UISaveToImage(FrameworkElement ui, string fileName, int bitmapWidth, int bitmapHeight, int width, int height)
        {
            //将UI 转为图片
            var bmp = new RenderTargetBitmap(bitmapWidth, bitmapHeight, 96d, 96d, PixelFormats.Pbgra32);
            // At 96 DPI one device-independent unit is one pixel, so bitmapWidth and bitmapHeight
            // are measured in the element's own units.
            bmp.Render(ui);
            // The crop window is centred. For example, bitmapWidth 1000 and width 800 give left
            // 100; when width is the larger value, the difference is negative and Math.Max clamps
            // it to 0.
            int left = (int)Math.Max(0.5 * (bitmapWidth - width), 0);
            int top = (int)Math.Max(0.5 * (bitmapHeight - height), 0);
            using Bitmap bm = ImageSourceToBitmap(new CroppedBitmap(BitmapFrame.Create(bmp), new Int32Rect(left, top, width, height)));
            // With no format given, Bitmap.Save writes PNG.
            bm.Save(fileName);
        }
        /// <summary>
        /// UI保存成ImageSource
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="fileName"></param>
        /// <param name="bitmapWidth"></param>
        /// <param name="bitmapHeight"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static ImageSource UISaveToImageSource(FrameworkElement ui, string fileName, int bitmapWidth, int bitmapHeight, int width, int height)
        {
            //将UI 转为图片
            var bmp = new RenderTargetBitmap(bitmapWidth, bitmapHeight, 96d, 96d, PixelFormats.Pbgra32);
            bmp.Render(ui);
            int left = (int)Math.Max(0.5 * (bitmapWidth - width), 0);
            int top = (int)Math.Max(0.5 * (bitmapHeight - height), 0);
            // Unlike UISaveToImage, the cropped image is returned as a WPF image, with no GDI+
            // conversion and no file write.
            return new CroppedBitmap(BitmapFrame.Create(bmp), new Int32Rect(left, top, width, height));
        }
    }
}
