/*
 * Scales images and writes them to files, and turns images into byte arrays or Base64 text and
 * back. Each SavePicture overload decodes with Image.FromStream, draws a scaled Bitmap either to
 * fit a square of the given size with the aspect ratio kept or to an exact width and height, and
 * saves it in the source's own format. GetBytes chains IO.GetBytes, SavePicture and a scratch file
 * to return resized image bytes. The Base64 pair uses BinaryFormatter, with ImageBinder limiting
 * which types it will rebuild.
 */
using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Data;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Microsoft.Common
{
    /// <summary>
    /// 图片相关处理
    /// </summary>
    public class Pic
    {
        /// <summary>
        /// 缩放图片保存
        /// </summary>
        /// <param name="_saveFileName"></param>
        /// <param name="_stream"></param>
        /// <param name="_size">图片的大小 这里是正方形的大小</param>
        public static void SavePicture(string _saveFileName, Stream _stream, int _size)
        {
            using (Image _img = Image.FromStream(_stream))
            {
                // The + 0.0 forces floating division; an 800x600 image gives a ratio of 1.333.
                double _ratio = _img.Size.Width / (_img.Size.Height + 0.0);
                int _width = 0;
                int _height = 0;

                // The longer side becomes _size and the other is scaled by the ratio: 800x600 with
                // size 200 gives 200x150, 600x800 gives 150x200, and a square image takes the else
                // branch and becomes 200x200. Convert.ToInt32 rounds to the nearest integer.
                if (_img.Size.Width > _img.Size.Height)
                {
                    _width = _size;
                    _height = Convert.ToInt32(_size / _ratio);
                }
                else
                {
                    _width = Convert.ToInt32(_size * _ratio);
                    _height = _size;
                }

                using (Bitmap _bitmap = new Bitmap(_img, _width, _height))
                using (FileStream _file = new FileStream(_saveFileName, FileMode.Create, FileAccess.Write))
                {
                    // Saving with the source's RawFormat keeps its encoding whatever extension
                    // _saveFileName has; FileMode.Create overwrites an existing file.
                    _bitmap.Save(_file, _img.RawFormat);
                }
            }
        }


        /// <summary>
        /// 缩放图片保存
        /// </summary>
        /// <param name="_saveFileName"></param>
        /// <param name="_bytes"></param>
        /// <param name="_size">图像的大小</param>
        public static void SavePicture(string _saveFileName, byte[] _bytes, int _size)
        {
            using (MemoryStream _ms = new MemoryStream(_bytes))
            using (Image _img1 = Image.FromStream(_ms))
            {
                Image _img;
                double _ratio = _img1.Size.Width / (_img1.Size.Height + 0.0);
                int _width=0;
                int _height=0;

                if (_img1.Size.Width > _img1.Size.Height)
                {
                    _width = _size;
                    _height = Convert.ToInt32(_size / _ratio);
                }
                else
                {
                    _width = Convert.ToInt32(_size * _ratio);
                    _height = _size;
                }
                if (_width !=-1&& _height!=-1)
                {
                   _img = new Bitmap(_img1, _width, _height);
                }
                else
                {
                   _img = _img1;
                }

                using (_img)
                using (FileStream _file = new FileStream(_saveFileName, FileMode.Create, FileAccess.Write))
                {
                    _img.Save(_file, _img1.RawFormat);
                }
            }
        }


        /// <summary>
        /// 缩放图片保存
        /// </summary>
        /// <param name="_saveFileName"></param>
        /// <param name="_stream"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        public static void SavePicture(string _saveFileName, Stream _stream, int _width, int _height)
        {
            // Stretches to exactly _width by _height without keeping the aspect ratio.
            using (Image _img = Image.FromStream(_stream))
            using (Bitmap _bitmap = new Bitmap(_img, _width, _height))
            using (FileStream _file = new FileStream(_saveFileName, FileMode.Create, FileAccess.Write))
            {
                _bitmap.Save(_file, _img.RawFormat);
            }
        }

        public static void SavePicture(string _saveFileName, byte[] _bytes, int _width, int _height)
        {
            using (MemoryStream _ms = new MemoryStream(_bytes))
            using (Image _img1 = Image.FromStream(_ms))
            {
                Image _img;
                // Passing -1 for either dimension skips scaling and re-saves the decoded image at
                // its own size; both must differ from -1 for a resize.
                if (_width != -1 && _height != -1)
                {
                   _img = new Bitmap(_img1, _width, _height);
                }
                else
                {
                    _img = _img1;
                }

                using (_img)
                using (FileStream _file = new FileStream(_saveFileName, FileMode.Create, FileAccess.Write))
                {
                    _img.Save(_file, _img1.RawFormat);
                }
            }
        }

        /// <summary>
        /// 根据文件名称图片显示指定大小,返回图象的字节组
        /// 因为都空了一个文件名在硬盘上先绘制一张图片,然后取出图片
        /// </summary>
        /// <param name="_srcFileName"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        /// <returns></returns>
        public static byte[] GetBytes(string _srcFileName, int _width, int _height)
        {
            byte[] _bytes = null;
            // A uniquely named scratch file in the application's base directory holds the scaled
            // image between SavePicture and the read-back.
            string _fileName = "temp" + Tool.GetGUID() + ".bin";
            _fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _fileName);
            try
            {
                byte[] _srcBytes = Microsoft.Common.IO.GetBytes(_srcFileName);
                SavePicture(_fileName, _srcBytes, _width, _height);
                _bytes = Microsoft.Common.IO.GetBytes(_fileName);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs on success and on failure alike, so the scratch file is removed whether or
                // not scaling worked.
                if (File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }
            }
            return _bytes;
        }

        
        /// <summary>
        /// 将图象对象转换成字节组
        /// </summary>
        /// <param name="_image"></param>
        /// <returns></returns>
        public static byte[] ConvertToBytes(Image _image)
        {
            if (_image == null) return null;

            MemoryStream _ms = new MemoryStream();
            // Always encodes as PNG, whatever format the image came from.
            _image.Save(_ms, ImageFormat.Png);
            return _ms.ToArray();
        }


        /// <summary>
        /// 将字节组转换成图象对象
        /// </summary>
        /// <param name="_bytes"></param>
        /// <returns></returns>
        public static Image ConvertToImage(byte[] _bytes)
        {
            if (_bytes == null) return null;

            // The stream is left open because Image.FromStream needs it for the lifetime of the
            // returned image.
            MemoryStream _ms = new MemoryStream(_bytes);
            return Image.FromStream(_ms);
        }

        /// <summary>
        /// 将图片变成Base64字符
        /// </summary>
        /// <param name="_img"></param>
        /// <returns></returns>
         public static string ConvertToBase64(Image _img)
        {
            
            // The result is a BinaryFormatter payload of the Image object, not the bytes of an
            // image file, so only ConvertToImage(string) reads it back.
            BinaryFormatter _bf = new BinaryFormatter();
            MemoryStream _ms = new MemoryStream();
            _bf.Serialize(_ms, _img);
            byte[] _bytes = _ms.ToArray();
            return Convert.ToBase64String(_bytes);
        }

         /// <summary>
         /// 将Base64转换成图片
         /// </summary>
         /// <param name="_base64"></param>
         /// <returns></returns>
        public static Image ConvertToImage(string _base64)
        {
            byte[] _bytes = Convert.FromBase64String(_base64);
            MemoryStream _ms = new MemoryStream(_bytes);
            BinaryFormatter _bf = new BinaryFormatter();           
            // With the binder set, each type named in the payload must pass ImageBinder before the
            // formatter builds it.
            _bf.Binder = new ImageBinder();
            return (Image)_bf.Deserialize(_ms);
        }

        /// <summary>
        /// 反序列化时只允许图象类型
        /// </summary>
        private class ImageBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The assemblyName is ignored and typeName is looked up only in the assembly that
                // defines Image; a name not found there, or not derived from Image, throws
                // SerializationException and stops deserialization.
                Type _type = typeof(Image).Assembly.GetType(typeName);
                if (_type == null || !typeof(Image).IsAssignableFrom(_type)) throw new SerializationException("不是图象类型:" + typeName);
                return _type;
            }
        }
    }
}
