using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using WELNETEC.DebugTools;

using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Serialization;

namespace WELNETEC.Support
{
	public static class SerializationTools
	{
		const int DEFAULTW = 640;
		const int DEFAULTH = 640;

		private static readonly ConcurrentDictionary<Type, XmlSerializer> _extraTypedSerializerCache =
				new ConcurrentDictionary<Type, XmlSerializer>();

		private static readonly Dictionary<string, Type> _coreTypes = new Dictionary<string, Type>
		{
			{"bool", typeof(bool)},
			{"byte", typeof(byte)},
			{"char", typeof(char)},
			{"decimal", typeof(decimal)},
			{"double", typeof(double)},
			{"float", typeof(float)},
			{"int", typeof(int)},
			{"long", typeof(long)},
			{"sbyte", typeof(sbyte)},
			{"short", typeof(short)},
			{"string", typeof(string)},
			{"uint", typeof(uint)},
			{"ulong", typeof(ulong)},
			{"ushort", typeof(ushort)},
		};

		/// <summary>
		/// Create an object from serialized string
		/// </summary>
		/// <param name="strData">The serialized data</param>
		/// <param name="strSchema">The schema to use to check the serialized data or an empty string to skip validation</param>
		/// <returns>T or exception</returns>
		public static T DeserializeString<T>(string strData, string strSchema)
		{
			// Throws InvalidCastException when the result is null but T is a value type, which
			// happens when the shown path returns null.
			return (T)DeserializeString(typeof(T), strData, strSchema);
		}

		/// <summary>
		/// Create an object from serialized string
		/// </summary>
		/// <param name="type">The return type</param>
		/// <param name="strData">The serialized data</param>
		/// <param name="strSchema">The schema to use to check the serialized data or an empty string to skip validation</param>
		/// <returns>T or exception</returns>
		public static object DeserializeString(Type type, string strData, string strSchema)
		{
			// A failed typed read gets a second try, for documents whose root element is a core
			// type name, for example "<int>5</int>" read into a long.
			try
			{
				return InternalDeserializeString(type, strData, strSchema);
			}
			catch
			{
				var xmlDocument = new XmlDocument();
				using (var reader = new StringReader(strData))
				{
					xmlDocument.Load(reader);
				}

				Type coreType;
				// Only the keys in _coreTypes count. Any other root name rethrows the first
				// exception unchanged.
				if (_coreTypes.TryGetValue(xmlDocument.DocumentElement.Name, out coreType))
				{
					// The retry always skips schema checks. The value it reads is converted to the
					// requested type, so "int" data can fill a long or a string.
					return Convert.ChangeType(InternalDeserializeString(coreType, strData, string.Empty), type);
				}
				// This is reached when the root is not a core type, and it rethrows the original
				// exception. An exception thrown by the retry itself leaves in place of the
				// original.
				throw;
			}
		}

		private static object InternalDeserializeString(Type type, string strData, string strSchema)
		{
			var textReader = new StringReader(strData);
			XmlReaderSettings readerSettings = null;

			// Only string.Empty turns validation off. A null schema is not equal to string.Empty,
			// so it goes on to XmlSchema.Read.
			if (strSchema != string.Empty)
			{
				var schema = XmlSchema.Read(new StringReader(strSchema), null);

				readerSettings = new XmlReaderSettings();
				readerSettings.Schemas.Add(schema);
				readerSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
				readerSettings.ValidationType = ValidationType.Schema;
				readerSettings.IgnoreWhitespace = true;
			}

			// Data-contract types and dictionaries go to XMLSerialization, because XmlSerializer
			// cannot handle IDictionary.
			if (type.IsDefined(typeof(DataContractAttribute), false) || typeof(IDictionary).IsAssignableFrom(type))
			{
				return XMLSerialization.Deserialize(type, strData, readerSettings);
			}
			else
			{
				XmlSerializer xmlserializer;
				// The type's nested types are registered as extra known types, so members declared
				// as those types can be read.
				Type[] extraTypes = type.GetNestedTypes();

				if (type == typeof(object))
				{
					DebugTools.DebugTools.DebugLog(DebugLevel.Error, "The serializer is used with parameter with type <object> consider please use concrete type");
					return null;
				}
				// Serializers built with only a type are not cached here. XmlSerializer caches
				// those by itself. The overload with extra types makes a new dynamic assembly on
				// every call, which is why the cache below exists.
				if (type.IsGenericType || type.IsPrimitive || extraTypes.Length == 0) //IsGenericType for List<>
				{
					xmlserializer = new XmlSerializer(type);
				}
				else
				{
					// Two threads can both miss and both build a serializer. TryAdd keeps only the
					// first, and either serializer gives the same result.
					if (_extraTypedSerializerCache.ContainsKey(type))
					{
						xmlserializer = _extraTypedSerializerCache[type];
					}
					else
					{
						xmlserializer = new XmlSerializer(type, extraTypes);
						_extraTypedSerializerCache.TryAdd(type, xmlserializer);
					}
				}

				return xmlserializer.Deserialize(XmlReader.Create(textReader, readerSettings));
			}
		}

		/// <summary>
		/// Create an object from serialized string
		/// </summary>
		/// <param name="strData">The serialized data</param>
		/// <returns>T or exception</returns>
		public static T DeserializeString<T>(string strData)
		{
			return DeserializeString<T>(strData, string.Empty);
		}

		/// <summary>
		/// Create an object from serialized string
		/// </summary>
		/// <param name="strData">The serialized data</param>
		/// <returns>T or null</returns>
		public static T CanDerialize<T>(string strData, out bool canDeserialize)
		{
			try
			{
				canDeserialize = true;
				return DeserializeString<T>(strData, string.Empty);
			}
			catch (Exception)
			{
				canDeserialize = false;
				//no use log as this is expected to fail sometimes
			}
			return default(T);
		}

		public static string SerializeObject(Type type, object pObject)
		{
			// This test checks the runtime object for IDictionary, while deserialization checks
			// the declared type. A null object takes the XmlSerializer branch.
			if (type.IsDefined(typeof(DataContractAttribute), false) || pObject is IDictionary)
			{
				return XMLSerialization.Serialize(type, pObject, null);
			}
			else
			{
				var output = new System.Text.StringBuilder();
				using (var xmlWriter = XmlWriter.Create(output))
				{
					XmlSerializer xmlserializer;
					Type[] extraTypes = type.GetNestedTypes();

					if (type == typeof(object))
					{
						DebugTools.DebugTools.DebugLog(DebugLevel.Warning, "The serializer is used with parameter with type <object> consider please use concrete type");
						return string.Empty;
					}
					if (type.IsGenericType || type.IsPrimitive || extraTypes.Length == 0) //IsGenericType for List<>
					{
						xmlserializer = new XmlSerializer(type);
					}
					else
					{
						if (_extraTypedSerializerCache.ContainsKey(type))
						{
							xmlserializer = _extraTypedSerializerCache[type];
						}
						else
						{
							xmlserializer = new XmlSerializer(type, extraTypes);
							_extraTypedSerializerCache.TryAdd(type, xmlserializer);
						}
					}

					xmlserializer.Serialize(xmlWriter, pObject);
				}
				return output.ToString();
			}
		} // End of SerializeObject method 

		public static string SerializeObject<T>(T pObject)
		{
			return SerializeObject(typeof(T), pObject);
		} // End of SerializeObject method 

		/// <summary>
		/// Serializes the image.
		/// </summary>
		/// <param name="bitmap">The bitmap.</param>
		/// <returns>The serialized image</returns>
		/// <remarks>
		/// the image format is limited to what is effectively supported by .NET
		/// Chances are that when a user upload "Bitmap" it will be possible to handle it
		/// The more exotic the format the higher the risks that it will not go though serialized unless you can 
		/// explicitly handle it.
		/// </remarks>
		public static byte[] SerializeImage(Image bitmap, ImageFormat format = null)
		{
			using (var pngOutputData = new MemoryStream())
			{
				// With no format given, the image is saved in its own source format. A Bitmap
				// built in memory has no encoder for that format, so it is saved as PNG.
				bitmap.Save(pngOutputData, format ?? (bitmap.RawFormat.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : bitmap.RawFormat));
				return pngOutputData.ToArray();
			}
		}

		public static Image DeserializeImage(byte[] data)
		{
			try
			{
				// Image.FromStream needs its stream kept open for as long as the image is
				// used, so the stream is not disposed here.
				var pngInputData = new MemoryStream(data);
				return Image.FromStream(pngInputData);
			}
			catch (ArgumentException)
			{
				// Internal GDI+ errors.
				return new Bitmap(1, 1);
			}
		}

		/// <summary>
		/// Serializes and scales down an image to a Jpeg format and returns the byte array representation of it
		/// </summary>
		/// <param name="pBitmap"></param>
		/// <param name="iMaxWidth"></param>
		/// <param name="iMaxHeight"></param>
		/// <returns>the byte array representation of the serialized image</returns>
		public static byte[] SaveImageToJpegBytes(Image pBitmap, int iMaxWidth, int iMaxHeight)
		{
			bool bImageIsResized = false;

			// We check the image size and if greater we resize it;
			if ((pBitmap.Width > iMaxWidth) || (pBitmap.Height > iMaxHeight))
			{
				double fAspectRatio = (double)pBitmap.Width / (double)pBitmap.Height;

				int iResizedWidth = iMaxWidth;
				int iResizedHeigth = (int)Math.Round(iMaxWidth / fAspectRatio);

				if (iResizedHeigth > iMaxHeight)
				{
					iResizedHeigth = iMaxHeight;
					iResizedWidth = (int)Math.Round(iMaxHeight * fAspectRatio);
				}

				// The parameter now points at the new copy. Only this copy is disposed here, and
				// the caller's image is left alone.
				pBitmap = new Bitmap(pBitmap, new Size(iResizedWidth, iResizedHeigth));

				bImageIsResized = true;
			}

			using (var stream = new MemoryStream())
			{
				pBitmap.Save(stream, ImageFormat.Jpeg);
				// We dispose the resized image
				if (bImageIsResized)
				{
					pBitmap.Dispose();
				}
				return stream.ToArray();
			}
		}

		public static byte[] SaveImageToJpegBytes(Image pBitmap)
		{
			return SaveImageToJpegBytes(pBitmap, DEFAULTW, DEFAULTH);
		}

		public static byte[] ConvertSerializedImageToJpegBytes(byte[] pSerializedImage)
		{
			using (var imageData = DeserializeImage(pSerializedImage))
			{
				return SaveImageToJpegBytes(imageData);
			}
		}

		public static Image LoadImageFromBytes(byte[] pRawData)
		{
			Image pImgRet;
			// avoid GDI - stream must remain open
			using (var ms = new MemoryStream(pRawData))
			using (var imageData = Image.FromStream(ms))
			{
				// The clone separates the returned image from the stream that is about to be
				// disposed.
				pImgRet = (Image)imageData.Clone();
			}

			return pImgRet;
		}
	}
}
