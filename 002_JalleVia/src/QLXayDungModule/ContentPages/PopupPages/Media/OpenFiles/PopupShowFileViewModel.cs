/*
 * Backs a popup that lists attached files, built either from a packed string or from an existing
 * list, and filtered by a file-type code. Choosing a file passes its URL to the command the caller
 * supplied, then closes the popup.
 */
using Acr.UserDialogs;
using JalleVia.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PopupPages.Media.OpenFiles {
	public class PopupShowFileViewModel : ObservableProperty {
		/// <summary>
		/// isShowAllFile becomes false only for a null or empty string; otherwise it keeps its
		/// initial true.
		/// </summary>
		public PopupShowFileViewModel(ICommand ShowFileCommand, string fileStr, int loaiTep) {
			if (string.IsNullOrEmpty(fileStr)) {
				isShowAllFile = false;
			}

			ListFile = listFilesStrToTepDinhKems(fileStr, loaiTep);
			this.ShowFileCommand = ShowFileCommand;
		}

		public PopupShowFileViewModel(ICommand ShowFileCommand, List<TepDinhKemResult> files, int loaiTep) {
			if (files != null) {
				isShowAllFile = false;
			}

			// A code of 0 is treated like -1, which keeps every file; a code of 2 keeps only files
			// whose LoaiTep is 2.
			if (loaiTep == 0) {
				loaiTep = -1;
			}

			// ListFile is null when files is null.
			ListFile = files?.Where(x => (loaiTep == -1 ? true : x.LoaiTep == loaiTep)).ToList();
			this.ShowFileCommand = ShowFileCommand;
		}

		private bool _isShowAllFile = true;
		public bool isShowAllFile {
			get => _isShowAllFile;
			set {
				SetProperty(ref _isShowAllFile, value);
			}
		}
		private List<TepDinhKemResult> _ListFile;
		public List<TepDinhKemResult> ListFile {
			get => _ListFile;
			set {
				SetProperty(ref _ListFile, value);
			}
		}

		public ICommand ShowFileCommand { get; private set; }

		#region Command
		/// <summary>
		/// The file's URL goes to the caller's command before the popup is removed without
		/// animation.
		/// </summary>
		public ICommand ShowFile => new Command<TepDinhKemResult>(async (file) => {
			ShowFileCommand.Execute(file.FileURL);
			await PopupNavigation.Instance.PopAsync(false);
		});

		public ICommand Close => new Command<TepDinhKemResult>(async (file) => {
			await PopupNavigation.Instance.PopAsync();
		});

		#endregion

		#region Private

		/// <summary>
		/// Entries are split on '|' and fields on '☺', in the order URL, name, extension, size,
		/// type code and client URL. For example, "a.jpg☺a☺jpg☺10☺1☺x" with loaiTep 1 yields one
		/// file with FileType "fileimg.png", Size 10 and LoaiTep 1.
		/// </summary>
		List<TepDinhKemResult> listFilesStrToTepDinhKems(string listFilesStr, int loaiTep) {
			if (listFilesStr == null) return null;

			try {
				var val = new List<TepDinhKemResult>();
				foreach (var file in listFilesStr.Split('|')) {
					var filedata = file.Split('☺');
					var FileURL = filedata[0];
					var FileName = filedata[1];
					var FileType = filedata[2];
					// FileType holds an icon image name rather than the extension.
					FileType = GetImageByTypeFile(FileType).ToString();
					var Size = filedata[3];
					var LoaiTep = filedata[4];
					var clientFileURL = filedata[5];

					// An entry with an empty type code is kept whatever filter is requested.
					if (loaiTep == -1 || string.IsNullOrEmpty(LoaiTep)) {
						var filedat = new TepDinhKemResult() {
							FileURL = FileURL,
							FileName = FileName,
							FileType = FileType,
							Size = !string.IsNullOrEmpty(Size) ? int.Parse(Size) : 0,
							LoaiTep = !string.IsNullOrEmpty(LoaiTep) ? int.Parse(LoaiTep) : 0
						};
						val.Add(filedat);
					}
					else if (loaiTep == int.Parse(LoaiTep)) {
						var filedat = new TepDinhKemResult() {
							FileURL = FileURL,
							FileName = FileName,
							FileType = FileType,
							Size = !string.IsNullOrEmpty(Size) ? int.Parse(Size) : 0,
							LoaiTep = !string.IsNullOrEmpty(LoaiTep) ? int.Parse(LoaiTep) : 0
						};
						val.Add(filedat);
					}
				}

				return val;
			}
			catch (Exception) { }

			// An entry with fewer than six fields, or a non-numeric size or code, throws, and the
			// whole list is then returned as null.
			return null;
		}

		#endregion

		/// <summary>
		/// All dots are removed and the comparison ignores case, so ".PDF" maps to "filepdf.png";
		/// unknown extensions map to "filenotfound.png".
		/// </summary>
		public string GetImageByTypeFile(string typeFile) {
			string image = null;
			typeFile = typeFile.Replace(".", "");
			switch (typeFile.ToLower()) {
				case "jpg":
				case "jpeg":
				case "png":
					return "fileimg.png";

				case "mp4":
					image = "filevideo.png";
					break;

				case "doc":
				case "docx":
					image = "filedoc.png";
					break;

				case "pdf":
					image = "filepdf.png";
					break;

				case "ppt":
				case "pptx":
					image = "fileppt.png";
					break;

				case "xls":
				case "xlsx":
				case "xlsm":
					image = "filexls.png";
					break;

				case "txt":
					image = "filetxt.png";
					break;

				default:
					image = "filenotfound.png";
					break;
			}

			return image;
		}
	}
}
