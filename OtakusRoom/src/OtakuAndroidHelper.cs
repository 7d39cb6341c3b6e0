/*
 * Android helpers for image files, the soft keyboard and the clipboard, with every cache path
 * rooted in the app's external cache directory. Upload preparation goes through RotateAndResize:
 * DecodeBitmap decodes the image at reduced size using CalculateInSampleSize, RotateBitmap turns
 * it upright from its EXIF orientation, the result is written as a quality-70 JPEG into the upload
 * folder, and CopyExifToNew then gives it the source's EXIF tags. Each RotateAndResize call
 * deletes and recreates the upload folder, so files from earlier calls are gone. Downloads share
 * one lazily created HttpClient.
 */
namespace OtakusRoom
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Media;
    using Android.OS;
    using Android.Provider;
    using Android.Text;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using Java.Security;
    using Javax.Crypto;
    using Javax.Crypto.Spec;
    using Melvibex.PCLController;
    using Environment = Android.OS.Environment;
    using Java.Net;
    using Java.Lang;
    using Java.IO;
    using ExifInterface = Android.Media.ExifInterface;
    using Orientation = Android.Media.Orientation;
    using Path = System.IO.Path;
    using File = System.IO.File;

    public static class OtakuAndroidHelper
    {
        /// <summary>
        /// Read once, when the class is first used. UploadFolderPath and ProfileFolderPath are
        /// subfolders of it, and GetCachePath places files directly inside it.
        /// </summary>
        private static string CacheFolderPath = Application.Context.ExternalCacheDir.AbsolutePath;
        private static string UploadFolderPath = Path.Combine(CacheFolderPath, "upload");
        private static string ProfileFolderPath = Path.Combine(CacheFolderPath, "user");
        private const string OtakuCameraFolderName = "OtakuCamera";

        /// <summary>
        /// Returns a power of two for BitmapFactory subsampling. The first loop doubles while half
        /// of each side, divided by the factor, is still above the request; the second keeps
        /// doubling while either side would be 2048 or more. Example: 4000x3000 with a 500x500
        /// request goes to 2, then 4, and stops because 500 is not above 500; 4000/4 = 1000 is
        /// under 2048, so 4 is returned and the decode is about 1000x750. An image no larger than
        /// the request returns 1.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                var halfHeight = height / 2;
                var halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight
                        && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }

                //2048x2048 이상의 크기일 경우
                const int max_size = 2048;
                // Caps each decoded side below 2048 even when the request is larger. Example:
                // 3000x3000 with a 2000x2000 request skips the first loop, and here doubles once
                // to 2 (1500 per side).
                while ((width / inSampleSize) >= max_size || (height / inSampleSize) >= max_size)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        public static string ProfilePath(int userNo)
        {
            return Path.Combine(ProfileFolderPath, userNo.ToString());
        }

        public static string GetCachePath(string fileName)
        {
            return Path.Combine(CacheFolderPath, fileName);
        }

        static HttpClient _downloadClient;

        /// <summary>
        /// Built on first access and then reused by every Download. The handler sends the fixed
        /// network credentials up front, and the timeout comes from OtakuClient2.RequestTimeout.
        /// </summary>
        private static HttpClient downloadClient
        { 
            get {
                if (_downloadClient == null)
                {
                    _downloadClient = new HttpClient(new HttpClientHandler
                    {
                        Credentials = new NetworkCredential("<USERNAME>", "<PASSWORD>"),
                        PreAuthenticate = true,
                    });
                    _downloadClient.Timeout = OtakuClient2.RequestTimeout;
                }

                return _downloadClient;
            }
        }

        /// <summary>
        /// Streams url into localPath, and File.Create overwrites any file already there. Returns
        /// true only after the whole copy completes; any exception is logged and reported as false.
        /// </summary>
        public static async Task<bool> Download(string url, string localPath)
        {
            var result = false;
            try { 
                using var dStream = await downloadClient.GetStreamAsync(url);

                using (var lStream = File.Create(localPath))
                {
                    await dStream.CopyToAsync(lStream);
                }

                result = true;
            }
            catch (System.Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Empties the profile folder by deleting and recreating it. On an exception it returns
        /// whether the folder exists, so true means the folder is there, not that it was emptied.
        /// </summary>
        public static bool ClearProfileFolder()
        {
            try
            {
                if (Directory.Exists(ProfileFolderPath))
                {
                    Directory.Delete(ProfileFolderPath, recursive: true);
                }

                Directory.CreateDirectory(ProfileFolderPath);
                return true;
            }
            catch (System.Exception)
            {
                return Directory.Exists(ProfileFolderPath);
            }
        }

        /// <summary>
        /// Returns a path, not a created file, in an OtakuCamera folder under the public Pictures
        /// directory, or null when that folder is missing and cannot be made. The name is IMG_ plus
        /// local time to the second, so two calls within the same second give the same path.
        /// </summary>
        public static Java.IO.File CameraFile()
        {
            var folder = new Java.IO.File(
                Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures),
                OtakuCameraFolderName
            );

            if (!folder.Exists() && !folder.Mkdirs())
            {
                return null;
            }

            string timeStamp = System.DateTime.Now.ToString("yyyyMMdd_HHmmss");
            return new Java.IO.File(folder.Path + Java.IO.File.Separator + "IMG_" + timeStamp + ".jpg");
        }

        /// <summary>
        /// Saves remoteStream under a tick-named file in the freshly emptied upload folder, then
        /// writes a downscaled, upright JPEG beside it under the same name plus .jpg and returns
        /// that path. Returns null when the saved copy cannot be decoded or when any step throws.
        /// </summary>
        public static string RotateAndResize(Stream remoteStream)
        {
            Bitmap rotatedImage = null;
            try
            {
                if (Directory.Exists(UploadFolderPath))
                {
                    Directory.Delete(UploadFolderPath, recursive: true);
                }

                Directory.CreateDirectory(UploadFolderPath);

                var localPath = Path.Combine(UploadFolderPath, DateTime.Now.Ticks.ToString());

                using (var lStream = File.OpenWrite(localPath))
                {
                    remoteStream.CopyTo(lStream);
                }

                // Calculate inSampleSize
                var bitmap = DecodeBitmap(localPath, 500, 500);

                if (bitmap == null)
                {
                    return null;
                }

                // When no rotation is needed RotateBitmap returns bitmap itself, so rotatedImage
                // and bitmap can be the same object; otherwise bitmap has already been recycled.
                rotatedImage = RotateBitmap(localPath, bitmap);

                var path = localPath + ".jpg";

                using (var lStream = File.Create(path))
                {
                    rotatedImage.Compress(Bitmap.CompressFormat.Jpeg, 70, lStream);
                }

                // EXIF is written only after the JPEG exists, because SaveAttributes rewrites that
                // file. The width and height passed are those of the unrotated decode.
                CopyExifToNew(new Android.Media.ExifInterface(localPath), new Android.Media.ExifInterface(path), bitmap.Width, bitmap.Height);

                return path;
            }
            catch (System.Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
                return null;
            }
            finally
            {
                // Recycling here also covers bitmap when RotateBitmap returned it unchanged.
                if (rotatedImage != null)
                {
                    rotatedImage.Recycle();
                    rotatedImage = null;
                }
            }
        }

        /// <summary>
        /// Same output as the stream overload, but reads an existing file at path and writes the
        /// JPEG into the upload folder under path's own file name, returning that new path or null.
        /// </summary>
        public static string RotateAndResize(string path)
        {
            Bitmap rotatedImage = null;

            try
            {
                // Calculate inSampleSize
                var bitmap = DecodeBitmap(path, 500, 500);

                if (bitmap == null)
                {
                    return null;
                }

                rotatedImage = RotateBitmap(path, bitmap);

                // The output keeps the source's file name, so a source named a.png still yields a
                // JPEG file named a.png. The folder is cleared only after decoding and rotating.
                var filePath = Path.Combine(UploadFolderPath, Path.GetFileName(path));

                if (Directory.Exists(UploadFolderPath))
                {
                    Directory.Delete(UploadFolderPath, recursive: true);
                }

                Directory.CreateDirectory(UploadFolderPath);

                using (var stream = File.Create(filePath))
                {
                    rotatedImage.Compress(Bitmap.CompressFormat.Jpeg, 70, stream);
                }

                CopyExifToNew(new Android.Media.ExifInterface(path), new Android.Media.ExifInterface(filePath), bitmap.Width, bitmap.Height);

                return filePath;
            }
            catch (System.Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
                return null;
            }
            finally
            {
                if (rotatedImage != null)
                {
                    rotatedImage.Recycle();
                    rotatedImage = null;
                }
            }
        }

        /// <summary>
        /// Copies selected EXIF tags from the source to the output, each only when the source has
        /// it, and some only on SDK levels at or above the gated version. Ends by saving them into
        /// the output file.
        /// </summary>
        private static void CopyExifToNew(ExifInterface oldExif, ExifInterface newExif, int width, int height)
        {
            var version = (int)Build.VERSION.SdkInt;

            if (
                version >= (int)BuildVersionCodes.Honeycomb
            )
            {
                if (oldExif.GetAttribute(ExifInterface.TagFNumber) != null)
                    newExif.SetAttribute(ExifInterface.TagFNumber, oldExif.GetAttribute(ExifInterface.TagFNumber));
                if (oldExif.GetAttribute(ExifInterface.TagExposureTime) != null)
                    newExif.SetAttribute(ExifInterface.TagExposureTime, oldExif.GetAttribute(ExifInterface.TagExposureTime));
                if (oldExif.GetAttribute(ExifInterface.TagIsoSpeedRatings) != null)
                    newExif.SetAttribute(ExifInterface.TagIsoSpeedRatings, oldExif.GetAttribute(ExifInterface.TagIsoSpeedRatings));
            }

            if (
                version >= (int)BuildVersionCodes.Gingerbread
            )
            {
                if (oldExif.GetAttribute(ExifInterface.TagGpsAltitude) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsAltitude, oldExif.GetAttribute(ExifInterface.TagGpsAltitude));
                if (oldExif.GetAttribute(ExifInterface.TagGpsAltitudeRef) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsAltitudeRef, oldExif.GetAttribute(ExifInterface.TagGpsAltitudeRef));
            }

            if (
                version >= (int)BuildVersionCodes.Froyo
            )
            {
                if (oldExif.GetAttribute(ExifInterface.TagFocalLength) != null)
                    newExif.SetAttribute(ExifInterface.TagFocalLength, oldExif.GetAttribute(ExifInterface.TagFocalLength));
                if (oldExif.GetAttribute(ExifInterface.TagGpsDatestamp) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsDatestamp, oldExif.GetAttribute(ExifInterface.TagGpsDatestamp));
                if (oldExif.GetAttribute(ExifInterface.TagGpsProcessingMethod) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsProcessingMethod, oldExif.GetAttribute(ExifInterface.TagGpsProcessingMethod));
                if (oldExif.GetAttribute(ExifInterface.TagGpsTimestamp) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsTimestamp, string.Empty + oldExif.GetAttribute(ExifInterface.TagGpsTimestamp));
            }

            if (oldExif.GetAttribute(ExifInterface.TagDatetime) != null)
                newExif.SetAttribute(ExifInterface.TagDatetime, oldExif.GetAttribute(ExifInterface.TagDatetime));
            if (oldExif.GetAttribute(ExifInterface.TagFlash) != null)
                newExif.SetAttribute(ExifInterface.TagFlash, oldExif.GetAttribute(ExifInterface.TagFlash));
            if (oldExif.GetAttribute(ExifInterface.TagGpsLatitude) != null)
                newExif.SetAttribute(ExifInterface.TagGpsLatitude, oldExif.GetAttribute(ExifInterface.TagGpsLatitude));
            if (oldExif.GetAttribute(ExifInterface.TagGpsLatitudeRef) != null)
                newExif.SetAttribute(ExifInterface.TagGpsLatitudeRef, oldExif.GetAttribute(ExifInterface.TagGpsLatitudeRef));
            if (oldExif.GetAttribute(ExifInterface.TagGpsLongitude) != null)
                newExif.SetAttribute(ExifInterface.TagGpsLongitude, oldExif.GetAttribute(ExifInterface.TagGpsLongitude));
            if (oldExif.GetAttribute(ExifInterface.TagGpsLongitudeRef) != null)
                newExif.SetAttribute(ExifInterface.TagGpsLongitudeRef, oldExif.GetAttribute(ExifInterface.TagGpsLongitudeRef));

            // Orientations Transpose through Rotate270 (EXIF values 5 to 8) include a quarter
            // turn, so the unrotated width and height passed in are swapped. Example: a 1000x750
            // decode with orientation 6 gets ImageLength 1000 and ImageWidth 750.
            var orientation = oldExif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
            if (orientation >= (int)Orientation.Transpose && orientation <= (int)Orientation.Rotate270)
            {
                newExif.SetAttribute(ExifInterface.TagImageLength, width.ToString());
                newExif.SetAttribute(ExifInterface.TagImageWidth, height.ToString());
            }
            else
            {
                newExif.SetAttribute(ExifInterface.TagImageLength, height.ToString());
                newExif.SetAttribute(ExifInterface.TagImageWidth, width.ToString());
            }
            
            if (oldExif.GetAttribute(ExifInterface.TagMake) != null)
                newExif.SetAttribute(ExifInterface.TagMake, oldExif.GetAttribute(ExifInterface.TagMake));
            if (oldExif.GetAttribute(ExifInterface.TagModel) != null)
                newExif.SetAttribute(ExifInterface.TagModel, oldExif.GetAttribute(ExifInterface.TagModel));
            // The pixels are already upright, so orientation is written as 1 (normal) instead of
            // being copied; a copied value would make viewers rotate the image a second time.
            if (oldExif.GetAttribute(ExifInterface.TagOrientation) != null)
                newExif.SetAttribute(ExifInterface.TagOrientation, "1");
            if (oldExif.GetAttribute(ExifInterface.TagWhiteBalance) != null)
                newExif.SetAttribute(ExifInterface.TagWhiteBalance, oldExif.GetAttribute(ExifInterface.TagWhiteBalance));
            // Writes every attribute set above into newExif's file; nothing is stored before this
            // call.
            newExif.SaveAttributes();
        }

        /// <summary>
        /// Reads only the header bounds, without allocating pixels; a positive width and height
        /// means BitmapFactory recognised the file as an image.
        /// </summary>
        public static bool IsDecodableImage(string path)
        {
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true,
            };

            BitmapFactory.DecodeFile(path, options);

            return (options.OutWidth > 0 && options.OutHeight > 0);
        }

        /// <summary>
        /// Decodes path at a subsampled size for reqWidth x reqHeight, 128x128 by default. Returns
        /// null when the bounds pass finds no image, or when decoding runs out of memory twice,
        /// with a garbage collection between the two attempts.
        /// </summary>
        public static Bitmap DecodeBitmap(string path, int reqWidth = 128, int reqHeight = 128)
        {
            Bitmap bitmap = null;

            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            // decodes the image without returning it to memory
            BitmapFactory.DecodeFile(path, options);

            if (options.OutWidth > 0 && options.OutHeight > 0)
            {
                // calculate 
                options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);

                options.InJustDecodeBounds = false;

                try
                {
                    bitmap = BitmapFactory.DecodeFile(path, options);
                }
                catch (OutOfMemoryError ex)
                {
                    System.GC.Collect();

                    try
                    {
                        bitmap = BitmapFactory.DecodeFile(path, options);
                    }
                    catch (OutOfMemoryError ex1)
                    {
                        bitmap = null;
                    }
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Applies the EXIF orientation of path to bitmap. The mirrored cases pair a rotation with
        /// PostScale(-1, 1), which flips after rotating. On success the input is recycled and the
        /// new bitmap returned; Normal, unknown values, a null result or any exception return the
        /// input unchanged.
        /// </summary>
        private static Bitmap RotateBitmap(string path, Bitmap bitmap)
        {
            try
            {
                var exif = new ExifInterface(path);

                var orientation = (Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
                if (orientation == Orientation.Normal)
                {
                    return bitmap;
                }

                var matrix = new Matrix();
                switch (orientation)
                {
                    case Orientation.FlipHorizontal:
                        matrix.SetScale(-1, 1);
                        break;
                    case Orientation.Rotate180:
                        matrix.SetRotate(180);
                        break;
                    case Orientation.FlipVertical:
                        matrix.SetRotate(180);
                        matrix.PostScale(-1, 1);
                        break;
                    case Orientation.Transpose:
                        matrix.SetRotate(90);
                        matrix.PostScale(-1, 1);
                        break;
                    case Orientation.Rotate90:
                        matrix.SetRotate(90);
                        break;
                    case Orientation.Transverse:
                        matrix.SetRotate(-90);
                        matrix.PostScale(-1, 1);
                        break;
                    case Orientation.Rotate270:
                        matrix.SetRotate(-90);
                        break;
                    default:
                        return bitmap;
                }

                // Filtering is on for a smooth transform; for the quarter-turn cases the new
                // bitmap has its width and height swapped.
                var rotatedImage = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);

                if (rotatedImage != null)
                {
                    bitmap.Recycle();
                    return rotatedImage;
                }
            }
            catch (System.Exception)
            {
            }

            return bitmap;
        }

        /// <summary>
        /// Focuses view, asks for the soft keyboard with Forced, then also toggles soft input.
        /// </summary>
        public static void ShowKeyboard(View view)
        {
            view.RequestFocus();
            var inputMethodManager = view.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager.ShowSoftInput(view, ShowFlags.Forced);
            inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }

        /// <summary>
        /// Uses the window token of view, which is null while the view is not attached to a window.
        /// </summary>
        public static void HideKeyboard(View view)
        {
            var inputMethodManager = view.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Below Honeycomb only the text clipboard exists; from Honeycomb on, the text is set as
        /// plain-text ClipData labelled "text".
        /// </summary>
        public static void CopyToClipboard(string text)
        {
            var sdkVersion = Build.VERSION.SdkInt;

            if (sdkVersion < BuildVersionCodes.Honeycomb)
            {
                var legacyClipboard = (Android.Text.ClipboardManager)Application.Context.GetSystemService(Context.ClipboardService);
                legacyClipboard.Text = text;
            }
            else
            {
                var clipboard = (Android.Content.ClipboardManager)Application.Context.GetSystemService(Context.ClipboardService);
                clipboard.PrimaryClip = ClipData.NewPlainText("text", text);
            }
        }
    }

}
