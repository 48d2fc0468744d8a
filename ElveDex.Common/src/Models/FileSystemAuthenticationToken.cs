/*
 * Wraps an arbitrary token object, set at construction and read-only afterwards.
 */
namespace ElveDex.Common.Models
{
	public class FileSystemAuthenticationToken
	{
		public FileSystemAuthenticationToken(object token)
		{
			Token = token;
		}

		public object Token { get; private set; }
	}
}
