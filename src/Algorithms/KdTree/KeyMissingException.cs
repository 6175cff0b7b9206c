/*
 * An exception for a missing key; constructing it prints a console message.
 */
using System;

namespace ZenreZo.Algorithms.KdTree
{
	public class KeyMissingException : Exception
	{
		public KeyMissingException()
		{
			Console.WriteLine("Key not found");
		}
	}
}
