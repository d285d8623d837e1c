using System.Collections.Generic;
using System.Linq;

namespace RalriTo
{
	public static class ListExtensions
	{
		/// <summary>
		/// Splits the list into lists of chunkSize items (the last one may be shorter), in order.
		/// </summary>
		public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
		{
			return source.Chunk(chunkSize).Select(chunk => chunk.ToList()).ToList();
		}
	}
}
