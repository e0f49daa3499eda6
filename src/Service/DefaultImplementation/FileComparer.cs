/*
 * Orders FileInfo objects for non-generic sorts by name without regard to case, by one of three
 * timestamps or by length, with the key chosen at construction.
 */
using System;
using System.IO;
using System.Collections;

namespace CalsaVel.Service.DefaultImplementation
{
	public class FileComparer : IComparer
	{
		/// <summary>
		/// The enum is stored as an int. Its default of 0 is CompareBy.Name, so an uninitialized
		/// field means comparing by name.
		/// </summary>
		private readonly int _compareBy;
		public enum CompareBy
		{
			Name, LastWriteTime, CreationTime, LastAccessTime, FileSize
		}
		
		/// <summary>
		/// The no-argument constructor leaves the key at 0, so files are compared by name.
		/// </summary>
		public FileComparer()
		{
		}
		
		public FileComparer(CompareBy _compareBy)
		{
			this._compareBy = (int)_compareBy;
		}

		#region IComparer Members
		int IComparer.Compare(object _x, object _y)
		{
			FileInfo f1, f2;
			int iRet;
			// Both arguments are cast to FileInfo; any other object type throws
			// InvalidCastException.
			f1 = (FileInfo)_x;
			f2 = (FileInfo)_y;
			switch(_compareBy)
			{
				case (int)CompareBy.CreationTime:
					iRet = DateTime.Compare(f1.CreationTime, f2.CreationTime);
					break;
				case (int)CompareBy.LastAccessTime:
					iRet = DateTime.Compare(f1.LastAccessTime, f2.LastAccessTime);
					break;
				case (int)CompareBy.FileSize:
					// The two long lengths are mapped to -1, 0 or 1. For example, comparing 10
					// bytes with 2048 bytes gives -1.
					if (f1.Length == f2.Length)
						iRet = 0;
					else if (f1.Length > f2.Length)
						iRet = 1;
					else
						iRet = -1;
					break;
				case (int)CompareBy.LastWriteTime:
					iRet = DateTime.Compare(f1.LastWriteTime, f2.LastWriteTime);
					break;
				default:
					// The default branch handles Name and any int that matches no other member.
					// CaseInsensitiveComparer created this way uses the current thread's culture.
					iRet = new CaseInsensitiveComparer().Compare(f1.Name, f2.Name);
					break;
			}
			return iRet;
		}

		#endregion IComparer Members
	}
}
