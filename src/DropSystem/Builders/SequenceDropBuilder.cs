/*
 * Drop builder that hands out child drops in list order: each Build takes the first child still
 * under its count. A child with count 3 is therefore taken three times before the next one. Counts
 * are stored in the context per child guid. Once no child is droppable and auto reset is on,
 * HasDrop zeroes them and the sequence restarts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DraneTro.DropSystem.Builders
{
	[CreateAssetMenu(fileName = "Sequence", menuName = "DraneTro/Drop System/Sequence Drops", order = 40)]
	public sealed class SequenceDropBuilder : DropBuilder, IDropGuidOwner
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

			// HasDrop has just found a droppable child, so First has one to return.
			var drop = m_drops.First(d => IsDropable(context, d));
			var guid = drop.guid;
			var c = GetDropCount(context, guid);
			SetDropCount(context, guid, c + 1);
			return drop.drop.Build(context);
		}

		private void Restart(IDropBuilderContext context)
		{
			foreach(var drop in m_drops)
			{
				SetDropCount(context, drop.guid, 0);
			}
		}

		private bool IsDropable(IDropBuilderContext context, LimitedDrop d)
		{
			// A count of 0 means no limit, so such a child holds the sequence at its position for
			// as long as its builder has a drop.
			return (d.count == 0 || GetDropCount(context, d.guid) < d.count) && d.drop.HasDrop(context);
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
