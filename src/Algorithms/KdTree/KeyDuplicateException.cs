/*
 * Exception for a duplicate key; constructing it prints a console message.
 */
using System;
namespace ZenreZo.Algorithms.KdTree
{

    public class KeyDuplicateException : Exception
    {
        public KeyDuplicateException()
        {
            Console.WriteLine("Key already in tree");
        }
    }

}
