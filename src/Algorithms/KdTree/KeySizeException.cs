/*
 * Exception for a key size mismatch; its constructor prints a console line.
 */
using System;

namespace ZenreZo.Algorithms.KdTree
{
    public class KeySizeException : Exception
    {
        public KeySizeException()
        {
            Console.WriteLine("Key size mismatch");
        }
    }
}
