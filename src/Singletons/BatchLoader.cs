/*
 * Keeps one XNA ContentManager per batch name and creates it on the first request. Assets loaded
 * through a batch can then be released together by disposing that manager. ClearAll disposes every
 * manager and forgets all the names.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace ZenreZo.Singletons
{
    public class BatchLoader
    {
        private static BatchLoader _batchLoader;
        private readonly Dictionary<string, ContentManager> _batchManager;

        public static BatchLoader Instance
        {
            get { return _batchLoader ?? (_batchLoader = new BatchLoader()); }
        }

        private BatchLoader()
        {
            _batchManager = new Dictionary<string, ContentManager>();
        }

        public ContentManager GetContentManager(string batchName)
        {
            if (!HasBatch(batchName))
            {
                // Every manager shares the game's services and the "Content" root, so asset paths
                // are the same in every batch.
                _batchManager.Add(batchName, new ContentManager(Game1.Instance.Services)
                                                 {
                                                     RootDirectory = "Content"
                                                 });
            }

            return _batchManager[batchName];
        }

        public bool HasBatch(string batchName)
        {
            return _batchManager.ContainsKey(batchName);
        }
        public bool RemoveBatch(string batchName)
        {
            // Only the name is dropped; the manager is not disposed here, so its assets stay
            // loaded until the caller releases them.
            return _batchManager.Remove(batchName);
        }

        public void ClearAll()
        {
            foreach (var man in _batchManager.Values)
            {
                man.Dispose();
            }
            _batchManager.Clear();
        }
    }
}
