/*
 * Drives the drop builders with a scripted context and with leaf builders that drop their own
 * name, so concatenating builds spells out the drop order. The context keeps counters per guid,
 * hands out queued rolls and records each roll's upper bound. Each test checks order, limits,
 * exhaustion and reset against these strings.
 */
using System;
using System.Collections.Generic;
using DraneTro.DropSystem;
using DraneTro.DropSystem.Builders;
using UnityEngine;
using Xunit;
using Drops = DraneTro.DropSystem.DropSystem;

namespace DraneTro.Tests
{
	public class DropTests
	{
		private sealed class Leaf : DropBuilder
		{
			public override bool HasDrop(IDropBuilderContext context) { return true; }
			public override object Build(IDropBuilderContext context) { return name; }
		}

		/// <summary>
		/// The counters live in the context, so a new Context starts every builder fresh. The int
		/// NextRandom goes through the float one, so it dequeues and records in the same way.
		/// </summary>
		private sealed class Context : IDropBuilderContext
		{
			private readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
			public readonly Queue<float> rolls = new Queue<float>();
			public readonly List<float> totals = new List<float>();

			public int GetInt(string guid, int defaultValue) { return m_ints.TryGetValue(guid, out var v) ? v : defaultValue; }
			public void SetInt(string guid, int value) { m_ints[guid] = value; }
			public float NextRandom(float min, float max) { totals.Add(max); return rolls.Dequeue(); }
			public int NextRandom(int min, int max) { return (int)NextRandom((float)min, max); }
		}

		/// <summary>
		/// ScriptableObject.CreateInstance fills null serialized fields and runs Awake and OnEnable
		/// before the name is set.
		/// </summary>
		private static T Make<T>(string name) where T : ScriptableObject
		{
			var asset = ScriptableObject.CreateInstance<T>();
			asset.name = name;
			return asset;
		}

		private static SequenceDropBuilder.LimitedDrop Seq(string name, int count)
		{
			return new SequenceDropBuilder.LimitedDrop { drop = Make<Leaf>(name), count = count };
		}

		private static CountedRandomDropBuilder.LimitedDrop Rnd(string name, int count)
		{
			return new CountedRandomDropBuilder.LimitedDrop { drop = Make<Leaf>(name), count = count };
		}

		private static string Run(IDropBuilder builder, Context context, int times)
		{
			var result = "";
			for (var i = 0; i < times; i++) result += builder.Build(context);
			return result;
		}

		[Fact]
		public void GetDropFindsFirstBuilderByName()
		{
			var a = Make<Leaf>("a");
			var system = ScriptableObject.CreateInstance<Drops>();
			// Two builders are named "a"; GetDrop is expected to return the earlier one and to
			// throw ArgumentException for an unknown name.
			Helpers.Set(system, "m_drops", new DropBuilder[] { Make<Leaf>("b"), a, Make<Leaf>("a") });
			Assert.Same(a, system.GetDrop("a"));
			Assert.Throws<ArgumentException>(() => system.GetDrop("c"));
		}

		[Fact]
		public void SequenceDropsInOrderAndResets()
		{
			var seq = Make<SequenceDropBuilder>("seq");
			seq.m_drops = new[] { Seq("a", 2), Seq("b", 1) };
			var context = new Context();
			// Counts 2 and 1 give "aab", then auto reset starts over with "aa". With reset off,
			// the cycle ends at "b" and Build then throws. A count of zero lets b drop on every
			// call.
			Assert.Equal("aabaa", Run(seq, context, 5));
			seq.m_autoReset = false;
			Assert.Equal("b", Run(seq, context, 1));
			Assert.False(seq.HasDrop(context));
			Assert.Throws<NoDropException>(() => seq.Build(context));
			seq.m_drops[1].count = 0;
			Assert.Equal("bbb", Run(seq, context, 3));
		}

		[Fact]
		public void CountedRandomWeighsDropsLeft()
		{
			var rnd = Make<CountedRandomDropBuilder>("rnd");
			rnd.m_drops = new[] { Rnd("a", 2), Rnd("b", 1), Rnd("c", 0) };
			rnd.m_autoReset = false;
			var context = new Context();
			// Counts 2, 1 and 0 weight a, b and c, and totals shows the bounds 3, 2, 1 as the
			// counts are spent, with c adding nothing. Roll 0 picks a, roll 1.5 picks b while a
			// and b have one drop each, and roll 1 picks the last a. After reset, roll 3 of total
			// 3 picks b.
			foreach (var roll in new[] { 0f, 1.5f, 1f, 3f }) context.rolls.Enqueue(roll);
			Assert.Equal("aba", Run(rnd, context, 3));
			Assert.Equal(new[] { 3f, 2f, 1f }, context.totals);
			Assert.False(rnd.HasDrop(context));
			Assert.Throws<NoDropException>(() => rnd.Build(context));
			rnd.m_autoReset = true;
			Assert.Equal("b", Run(rnd, context, 1));
		}

		[Fact]
		public void RepeatLimitsDropsPerContext()
		{
			var rep = Make<RepeatDropBuilder>("rep");
			rep.m_drop = Make<Leaf>("r");
			rep.m_dropCount = 2;
			var context = new Context();
			// Two drops per context, then NoDropException. Inside a sequence with a fresh context,
			// the spent repeat entry is passed over for b, whose count of zero never runs out.
			Assert.Equal("rr", Run(rep, context, 2));
			Assert.Throws<NoDropException>(() => rep.Build(context));
			var seq = Make<SequenceDropBuilder>("repSeq");
			seq.m_drops = new[] { new SequenceDropBuilder.LimitedDrop { drop = rep, count = 0 }, Seq("b", 0) };
			Assert.Equal("rrbb", Run(seq, new Context(), 4));
		}

		[Fact]
		public void BuildersAddTheirGuids()
		{
			var seq = Make<SequenceDropBuilder>("seqGuids");
			seq.m_drops = new[] { Seq("a", 1), Seq("b", 1) };
			var rnd = Make<CountedRandomDropBuilder>("rndGuids");
			rnd.m_drops = new[] { Rnd("c", 1) };
			var rep = Make<RepeatDropBuilder>("repGuids");
			var guids = new List<string> { "x" };
			seq.CollectGuids(guids);
			rnd.CollectGuids(guids);
			rep.CollectGuids(guids);
			// Each builder appends its guids after what the list already holds: entry guids in
			// array order, then the repeat builder's single m_guid.
			Assert.Equal(new[] { "x", seq.m_drops[0].guid, seq.m_drops[1].guid, rnd.m_drops[0].guid, rep.m_guid }, guids);
		}
	}
}
