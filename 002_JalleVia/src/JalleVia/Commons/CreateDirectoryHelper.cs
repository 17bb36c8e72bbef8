/*
 * Builds file paths for recorded videos and saved pictures under app folders supplied by the
 * platform dependency, and creates those folders when they are missing. The static field
 * initializers resolve both folder paths first. The static constructor then creates the picture
 * folder, so the first use of the class does file-system work. CreateNewVideoPath makes sure the
 * video folder exists and appends a generated name. The class also holds an extension that clones
 * an HttpRequestMessage.
 */
using System;
using System.IO;
using System.Linq;
using JalleVia.Dependencys;
using JalleVia.Interfaces;
using Xamarin.Forms;

namespace JalleVia.Commons
{
    public static class CreateDirectoryHelper
    {
      /// <summary>
      /// Declared before the path fields because static initializers run in textual order; placed
      /// below them, the path initializers would call CreateDirectory() on a null _dependency.
      /// </summary>
      private static IDependency _dependency = new Dependency();
		    /// <summary>
		    /// The ?. makes this null when the platform returns no ICreateDirectory.
		    /// </summary>
		    private static string directoryPath = _dependency.CreateDirectory()?
			.DirectoryPath("VelroVelVideo");

        private static string PictureDirectoryPath = 
        _dependency.CreateDirectory()?.PictureDirectoryPath("/VelroVelVideo");
           

        static CreateDirectoryHelper()
        {
            CheckAndCreateAppDirectory();
        }
       
        	/// <summary>
        	/// On iOS the name is a GUID with its dashes removed (32 hex digits) plus ext; on other
        	/// platforms it is VID_, then the 17-digit yyyyMMddHHmmssfff local time, then ext.
        	/// </summary>
        	private static string GetUniqueVideoName(string ext)
		{
			if (Device.RuntimePlatform == Device.iOS)
			{
				return Guid.NewGuid().ToString().Replace("-", "") + ext;
			}
			return "VID_" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + ext;
		}

		public static string CreateVideoDirectory()
		{
			if (!Directory.Exists(directoryPath))
			{
				Directory.CreateDirectory(directoryPath);
			}
			return directoryPath;
		}

		public static string CreateNewVideoPath()
		{
			var directory = CreateVideoDirectory();
			var imageName = GetUniqueVideoName(".mp4");
			var storagePath = Path.Combine(directory, imageName);
			return storagePath;
		}

        private static void CheckAndCreateAppDirectory()
        {
            if (!Directory.Exists(PictureDirectoryPath))    //Nếu thư mục chưa tồn tại thì tạo
            {
                Directory.CreateDirectory(PictureDirectoryPath);
            }
         
        }

        //Tìm đường dẫn thư mục của App và gắn những file bên tay phải vào
        private static string MapPicturePath(string fileName)
        {
           
                return Path.Combine(PictureDirectoryPath, fileName);
        }

        private static void CopyImageToPath(string sourceFilePath, string targetFilePath){
            File.Copy(sourceFilePath, targetFilePath);
        }
        private static string GenerateUniqueFileName(string ext)
        {
            if (!ext.StartsWith("."))    //Kiểm tra nếu file ko phải  ".png" mà là "png"
            {
                ext = "." +ext;
            }
            return $"{DateTime.Now.ToString("yyyyMMddhhmmssfff")}{ext}";
        }


         private static string GenerateUniqueFilePath(string ext)
        {
            if (!ext.StartsWith("."))    //Kiểm tra nếu file ko phải  ".png" mà là "png"
            {
                ext = "." +ext;
            }
            return MapPicturePath($"{DateTime.Now.ToString("yyyyMMddhhmmssfff")}{ext}");
        }

        private static string GetExtension(string filename, string defaultExt)
        {
           // 'a.b.jpg' gives 'jpg'; a name with no dot comes back whole, and only a null filename
           // falls back to defaultExt.
           var ext = filename?.Split('.').LastOrDefault() ?? defaultExt;
           return ext;
        }


          public static System.Net.Http.HttpRequestMessage Clone(this System.Net.Http.HttpRequestMessage req)
        {
            var clone = new System.Net.Http.HttpRequestMessage(req.Method, req.RequestUri);
            // The clone holds the same Content object as req, not a copy of it.
            clone.Content = req.Content;
            clone.Version = req.Version;

            foreach (var prop in req.Properties)
                clone.Properties.Add(prop);

            foreach (var header in req.Headers)
            {
                // The Authorization header is left out by matching the enum name "Authorization";
                // every other header is copied without validation.
                if (header.Key != System.Net.HttpRequestHeader.Authorization.ToString())
                 clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            
            return clone;
        }
    }
}
