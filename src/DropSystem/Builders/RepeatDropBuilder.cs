/*
 * Drop builder that lets its inner drop through at most m_dropCount times, storing the number used
 * in the context under m_guid. It has no reset, so once the limit is reached HasDrop stays false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DraneTro.DropSystem.Builders
{
	[CreateAssetMenu(fileName = "Repeat", menuName = "DraneTro/Drop System/Repeat Drop", order = 60)]
	public sealed class RepeatDropBuilder : DropBuilder, IDropGuidOwner
	{
		[SerializeField]
		public DropBuilder m_drop;
		[SerializeField]
		public int m_dropCount = 1;

		[SerializeField]
		public string m_guid = Guid.NewGuid().ToString();

		public override bool HasDrop(IDropBuilderContext context)
		{
			return GetDropCount(context) < m_dropCount &&
				m_drop.HasDrop(context);
		}

		public override object Build(IDropBuilderContext context)
		{
			if (HasDrop(context) == false)
				throw new NoDropException(base.name);

			var c = GetDropCount(context);
			// The count is raised before the inner Build, so it is spent even if that build
			// throws.
			SetDropCount(context, c + 1);
			return m_drop.Build(context);
		}

		private int GetDropCount(IDropBuilderContext context)
		{
			return context.GetInt(m_guid, 0);
		}

		private void SetDropCount(IDropBuilderContext context, int value)
		{
			context.SetInt(m_guid, value);
		}

		public void CollectGuids(List<string> guids)
		{
			guids.Add(m_guid);
		}
	}
}
