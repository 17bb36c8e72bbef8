/*
 * Chooses how each media item is displayed from its LoaiFile code: "1" selects the image template,
 * "2" the video template, and any other code, or a null item, the file template.
 */
using Microsoft.AppCenter.Crashes;
using System;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PopupPages.Media.DataTemplates {
	public class MediaViewTemplate : DataTemplateSelector {
		public DataTemplate ImageViewTemplate { get; set; }
		public DataTemplate VideoViewTemplate { get; set; }
		public DataTemplate FileViewTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container) {
			try {
				// Items that are not ArrayImage fail this cast; the error is reported to App
				// Center and the file template is used.
				var file = (JalleVia.ViewModels.Modal.ArrayImage)item;
				switch (file?.LoaiFile) {
					case "1":
						return ImageViewTemplate;
					case "2":
						return VideoViewTemplate;
					default:
						return FileViewTemplate;
				}
			}
			catch (Exception ex) {
				Crashes.TrackError(ex);
				return FileViewTemplate;
			}
		}
	}
}
