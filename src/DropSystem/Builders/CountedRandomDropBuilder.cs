/*
 * Drop builder that picks one child drop at random, weighted by how many drops each child has
 * left. Per-child counts live in the context under each child's guid. When no child can drop and
 * auto reset is on, HasDrop zeroes all counts so the cycle starts over. Build raises the chosen
 * child's count and delegates to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DraneTro.DropSystem.Builders
{
	[CreateAssetMenu(fileName = "CountedRandom", menuName = "DraneTro/Drop System/Random Drops (Counted)", order = 41)]
	public sealed class CountedRandomDropBuilder : DropBuilder, IDropGuidOwner
	{
		[Serializable]
		public class LimitedDrop
		{
			public DropBuilder drop;
			public string guid = Guid.NewGuid().ToString();
			public int count = 1;
		}

		[SerializeField]
		public LimitedDrop[] m_drops;
		[SerializeField]
		public bool m_autoReset = true;

		public override bool HasDrop(IDropBuilderContext context)
		{
			if (m_drops.Any(d => IsDropable(context, d)) == false)
			{
				if (m_autoReset)
				{
					Restart(context);
				}
			}

			return m_drops.Any(d => IsDropable(context, d));
		}

		public override object Build(IDropBuilderContext context)
		{
			if (HasDrop(context) == false)
				throw new NoDropException(base.name);

			// Example: counts 3 and 1, with one drop already used by the first child, give weights
			// 2 and 1, so allDrops is 3. A roll of 1.5 picks the first child (2 >= 1.5); a roll of
			// 2.5 picks the second (3 >= 2.5).
			var drops = m_drops.Where(d => IsDropable(context, d))
				.Select(d => new { drop = d, leftDrops = Mathf.Max(0, d.count - GetDropCount(context, d.guid)) })
				.ToArray();
			var allDrops = drops.Sum(d => d.leftDrops);
			var rnd = context.NextRandom(0f, allDrops);
			var value = 0f;
			var drop = drops.FirstOrDefault(d =>
			{
				value += d.leftDrops;
				return value >= rnd;
			}).drop;

			var guid = drop.guid;
			var c = GetDropCount(context, guid);
			SetDropCount(context, guid, c + 1);
			return drop.drop.Build(context);
		}

		private void Restart(IDropBuilderContext context)
		{
			foreach (var drop in m_drops)
			{
				SetDropCount(context, drop.guid, 0);
			}
		}

		private bool IsDropable(IDropBuilderContext context, LimitedDrop d)
		{
			// A child is droppable only while under its count and while its own builder still has
			// a drop, so a count of 0 never drops.
			return GetDropCount(context, d.guid) < d.count && d.drop.HasDrop(context);
		}

		private int GetDropCount(IDropBuilderContext context, string guid)
		{
			return context.GetInt(guid, 0);
		}

		private void SetDropCount(IDropBuilderContext context, string guid, int value)
		{
			context.SetInt(guid, value);
		}

		public void CollectGuids(List<string> guids)
		{
			foreach (var d in m_drops)
			{
				guids.Add(d.guid);
			}
		}
	}
}
