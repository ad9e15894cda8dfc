/*
 * Switches the interface language by swapping the language ResourceDictionary merged into the
 * application resources, and highlights the button of the chosen language. Both commands and the
 * LanguageLoadMessenger handler go through ApplyLanguage. Each switch then sends
 * LanguageChangedMessenger, followed by SaveConfigToFileMessenger(true). The template and product
 * name are static, so the last instance constructed sets them for all instances.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.Core.Model;
using RalraRia.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace RalraRia.ViewModel
{
    public partial class LangChangeViewModel : ObservableObject
    {
        [ObservableProperty]
        Brush cnColor;
        [ObservableProperty]
        Brush usColor;

        /// <summary>
        /// {0} is the product name and {1} the language key; for product P and zh_cn this gives
        /// /RalraRia;component/Resources/Lang/P/zh_cn.xaml.
        /// </summary>
        static String _LangResourceUriTemplate = "/RalraRia;component/Resources/Lang/{0}/{1}.xaml";
        static String _productName = "";
        /// <summary>
        /// Index 1 is the Chinese key that UpdateLang compares against; the same values mark which
        /// merged dictionaries get removed, through their LangName entry.
        /// </summary>
        static readonly List<String> _LangKeys = new List<String>() { "en_us", "zh_cn" };
        SolidColorBrush _selectedColorBrush = new SolidColorBrush();
        SolidColorBrush _unselectedColorBrush = new SolidColorBrush();
        public LangChangeViewModel(String urlPath, String product)
        {
            _LangResourceUriTemplate = urlPath;
            _productName = product;

            // PrimaryColor must hold a Color, or this cast throws; it marks the active language's
            // button.
            _selectedColorBrush.Color = (Color)Application.Current.Resources["PrimaryColor"];
            _unselectedColorBrush.Color = Colors.White;
            // The messenger keeps only a weak reference to this view model, so the registration
            // alone does not keep it alive.
            WeakReferenceMessenger.Default.Register<LanguageLoadMessenger>(this, (r, m) =>
            {
                InitLoadLang(m.Value);
            });
        }

        public void UpdateLang(String lang)
        {
            // The input is lowercased, so zh_CN also matches; any other value selects English, and
            // a null lang throws.
            if (lang.ToLower() == _LangKeys[1])
            {
                Change2Chinese();
            }
            else
            {
                Change2English();
            }
        }
        void InitLoadLang(LanguageType languageType)
        {
            // Language types other than enUS and zhCN leave the current language unchanged.
            switch (languageType)
            {
                case LanguageType.en_US://英文
                    Change2English();
                    break;
                case LanguageType.zh_CN://中文
                    Change2Chinese();
                    break;
            }
        }
        [RelayCommand]
        void Change2Chinese()
        {
            ApplyLanguage(_LangResourceUriTemplate, _productName, "zh_cn");
            CnColor = _selectedColorBrush;
            UsColor = _unselectedColorBrush;
            WeakReferenceMessenger.Default.Send(new LanguageChangedMessenger(LanguageType.zh_CN));
            WeakReferenceMessenger.Default.Send(new SaveConfigToFileMessenger(true));
        }
        [RelayCommand]
        void Change2English()
        {
            ApplyLanguage(_LangResourceUriTemplate, _productName, "en_us");
            UsColor = _selectedColorBrush;
            CnColor = _unselectedColorBrush;
            WeakReferenceMessenger.Default.Send(new LanguageChangedMessenger(LanguageType.en_US));
            WeakReferenceMessenger.Default.Send(new SaveConfigToFileMessenger(true));
        }
        static void ApplyLanguage(String packUriTemplate, String productName, String langName)
        {
            ResourceDictionary mergedTarget = Application.Current.Resources;
            var packUri = string.Format(packUriTemplate, productName, langName);
            // The old language dictionaries are removed before the new one is added, so the merged
            // resources hold only one language's keys.
            RemoveLangThemes();
            mergedTarget.MergedDictionaries.Add((ResourceDictionary)Application.LoadComponent(new Uri(packUri, UriKind.Relative)));
        }
        static void RemoveLangThemes(List<String> removeKeyList = null)
        {
            if (removeKeyList == null)
            {
                removeKeyList = _LangKeys;
            }
            ResourceDictionary mergedTarget = Application.Current.Resources;
            List<ResourceDictionary> removeObjects = new List<ResourceDictionary>();
            // Matches are collected first, because removing from MergedDictionaries while
            // enumerating it would break the enumeration; dictionaries without a LangName key are
            // always kept.
            foreach (ResourceDictionary dictionary in mergedTarget.MergedDictionaries)
            {
                if (removeKeyList.Exists(x => dictionary.Contains("LangName") && (dictionary["LangName"]?.ToString() ?? "") == x))
                {
                    removeObjects.Add(dictionary);
                }
            }
            foreach (ResourceDictionary dictionary in removeObjects)
            {
                mergedTarget.MergedDictionaries.Remove(dictionary);
            }
        }
    }
}
