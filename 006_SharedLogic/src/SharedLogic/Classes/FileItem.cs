/*
 * Snapshots a file's name, size and UTC write time when it is constructed. Base64FileItem adds the
 * file content as Base64, read on demand from the stored path.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace SharedLogic.Classes
{
	public class FileItem
	{
		/// <summary>
		/// Reading Length throws if the file does not exist, so filePath must name an existing
		/// file.
		/// </summary>
		public FileItem(string filePath, NativeSourceEnum nativeSource)
		{
			var fileInfo = new FileInfo(filePath);
			Id = Guid.NewGuid();
			LastModifiedDate = fileInfo.LastWriteTimeUtc;
			Name = fileInfo.Name;
			Path = filePath;
			Size = fileInfo.Length;
			NativeSource = nativeSource;
		}

		public Guid Id { get; private set; }
		public DateTime LastModifiedDate { get; private set; }
		public string Name { get; private set; }

		[JsonIgnore]
		public string Path { get; private set; }

		public long Size { get; private set; }
		public NativeSourceEnum NativeSource { get; }
		public bool IsUploading { get; set; }

		/// <summary>
		/// Compares only the file snapshot. Id is a fresh Guid for each instance and is ignored, as
		/// are NativeSource and IsUploading.
		/// </summary>
		public bool Equals(FileItem fileItem)
		{
			return LastModifiedDate == fileItem.LastModifiedDate &&
				Name == fileItem.Name &&
				Path == fileItem.Path &&
				Size == fileItem.Size;
		}

		public bool CanPreview { get; } = true;
	}

	public class Base64FileItem : FileItem
	{
		public Base64FileItem(string filePath, NativeSourceEnum nativeSource) : base(filePath, nativeSource) { }

		public string Base64
		{
			get
			{
				// Reads the whole file on every get and returns null on any failure, such as the
				// file being removed after construction.
				try
				{
					return Convert.ToBase64String(File.ReadAllBytes(Path));
				}
				catch (Exception)
				{
					return null;
				}
			}
		}
	}
}
