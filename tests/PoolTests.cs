using System;
using System.IO;
using DraneTro.Pools;
using UnityEngine;
using Xunit;

namespace DraneTro.Tests
{
	public class PoolTests
	{
		[Fact]
		public void RecycledObjectIsReused()
		{
			var prefab = new GameObject("PoolPrefab");
			var parent = new GameObject("PoolParent").transform;
			var obj = GameObjectPool.Instantiate(prefab, parent);
			Assert.NotSame(prefab, obj);
			Assert.Same(parent, obj.transform.parent);
			GameObjectPool.Recycle(obj);
			var pool = GameObjectPool.GetPool(prefab);
			Assert.False(obj.activeSelf);
			Assert.Same(pool.root, obj.transform.parent);
			Assert.Equal(1, pool.count);
			Assert.Same(obj, GameObjectPool.Instantiate(prefab, parent));
			Assert.True(obj.activeSelf);
			Assert.Same(parent, obj.transform.parent);
			GameObjectPool.Recycle(obj, resetParent: false);
			UnityEngine.Object.Destroy(parent.gameObject);
			var fresh = GameObjectPool.Instantiate(prefab);
			Assert.True(fresh && fresh != obj);
			Assert.Equal(0, pool.count);
		}

		[Fact]
		public void RecycleOfForeignObjectLogsError()
		{
			var loose = new GameObject("PoolLoose");
			var twice = GameObjectPool.Instantiate(new GameObject("PoolTwice"));
			GameObjectPool.Recycle(twice);
			var stray = GameObjectPool.Instantiate(new GameObject("PoolStray"));
			Helpers.Set(stray.GetComponent<MonoBehaviour>(), "m_prefabInstanceID", -1);
			var error = new StringWriter();
			var old = Console.Error;
			Console.SetError(error);
			try
			{
				GameObjectPool.Recycle(loose);
				GameObjectPool.Recycle(stray);
				GameObjectPool.Recycle(twice);
			}
			finally
			{
				Console.SetError(old);
			}
			Assert.Equal(3, error.ToString().Split("Cannot recycle").Length);
			Assert.True(loose.activeSelf && stray.activeSelf);
			Assert.Throws<ArgumentNullException>(() => GameObjectPool.GetPool(null));
		}

		[Fact]
		public void ExceptAllDropsEqualItems()
		{
			var items = new[] { "a", null, "b", "a" };
			Assert.Equal(new[] { null, "b" }, items.ExceptAll("a"));
			Assert.Equal(new[] { "a", "b", "a" }, items.ExceptAll(null));
		}

		[Fact]
		public void TryInvokeCallsAndIgnoresNull()
		{
			var calls = 0;
			((Action)(() => calls++)).TryInvoke();
			((Action<int>)(n => calls += n)).TryInvoke(2);
			((Action)null).TryInvoke();
			((Action<int>)null).TryInvoke(1);
			Assert.Equal(3, calls);
		}
	}
}
