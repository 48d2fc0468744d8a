/*
 * Treats two cameras as equal when their serial numbers match, and two nulls as equal; a null
 * camera hashes to -1.
 */
using System;
using System.Collections.Generic;

namespace ElveDex.Camera.Interfaces
{
	public class CameraEqualityComparer : IEqualityComparer<ICamera>
	{
		public bool Equals(ICamera x, ICamera y)
		{
			if (x == null)
			{
				return y == null;
			}

			if (y == null)
			{
				return false;
			}

			return x.SerialNumber.Equals(y.SerialNumber);
		}

		public int GetHashCode(ICamera obj)
		{
			if (obj == null)
			{
				return -1;
			}

			return obj.SerialNumber.GetHashCode();
		}
	}
	}
