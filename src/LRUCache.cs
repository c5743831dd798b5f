/*
 * Caches values under a total byte budget. A dictionary maps each key to its node in a linked list
 * ordered from most to least recently used. get moves a hit to the front; add inserts at the front
 * and then evicts from the back until the total fits.
 */
using System.Collections.Generic;

/// <summary>
/// バイト数の上限を持つLRUキャッシュ。上限を超えると最も長く使われていないものから捨てる。
/// </summary>
public class LRUCache<TKey, TValue>
{
	class Entry
	{
		public TKey key;
		public TValue value;
		public long bytes;
	}

	readonly long maxBytes;
	long totalBytes = 0;
	readonly Dictionary<TKey, LinkedListNode<Entry>> map = new Dictionary<TKey, LinkedListNode<Entry>>();
	readonly LinkedList<Entry> order = new LinkedList<Entry>();

	public LRUCache(long maxBytes)
	{
		this.maxBytes = maxBytes;
	}

	public TValue get(TKey key)
	{
		LinkedListNode<Entry> node;
		// A null key or a miss returns default and changes nothing. A hit counts as a use.
		if (key == null || !map.TryGetValue(key, out node)) return default(TValue);
		order.Remove(node);
		order.AddFirst(node);
		return node.Value.value;
	}

	public void add(TKey key, TValue value, int bytes)
	{
		LinkedListNode<Entry> node;
		// Re-adding a key first removes its old size and node, so bytes are never counted twice.
		if (map.TryGetValue(key, out node)) {
			totalBytes -= node.Value.bytes;
			order.Remove(node);
			map.Remove(key);
		}
		node = order.AddFirst(new Entry { key = key, value = value, bytes = bytes });
		map[key] = node;
		totalBytes += bytes;
		// Count > 1 keeps the newest entry even when it alone exceeds the budget. With max 100,
		// adding 150 evicts everything else and leaves a total of 150.
		while (totalBytes > maxBytes && order.Count > 1) {
			LinkedListNode<Entry> last = order.Last;
			order.RemoveLast();
			map.Remove(last.Value.key);
			totalBytes -= last.Value.bytes;
		}
	}

	public void RemoveAll()
	{
		map.Clear();
		order.Clear();
		totalBytes = 0;
	}
}
