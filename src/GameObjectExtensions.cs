/*
 * Helpers that start a tween on a GameObject, optionally cancelling the tween held in a ref slot
 * first, and can expose completion as a Future.
 */
using UnityEngine;
using DraneTro.Tweens;
using DraneTro.Async;

namespace DraneTro {
	public static class GameObjectExtensions {
		public static Future StartTweenAsFuture(
			this GameObject go, TweenBase tween, TweenStartMode startMode = default(TweenStartMode)) {
			var seq = Tween.sequence(tween);
			var c = new Completer();
			seq.externComplete = c.Complete;
			// Cancelling also completes the future normally, so waiting code resumes whether the
			// tween finished or was cancelled.
			seq.externCancel = c.Complete;
			go.StartTween(seq, startMode);
			return c.future;
		}
		public static Future StartTweenAsFuture(
			this GameObject go, TweenBase tween, ref TweenBase currentTween, TweenStartMode startMode = default(TweenStartMode)) {
			if(currentTween != null) currentTween.Cancel();
			var seq = Tween.sequence(tween);
			// The slot receives the wrapping sequence, not the passed tween, so a later cancel
			// through the slot stops the sequence.
			currentTween = seq;
			var c = new Completer();
			seq.externComplete = c.Complete;
			seq.externCancel = c.Complete;
			go.StartTween(seq, startMode);
			return c.future;
		}

		public static void StartTween(
			this GameObject go, TweenBase tween, ref TweenBase currentTween, TweenStartMode startMode = default(TweenStartMode)) {
			if(currentTween != null) currentTween.Cancel();
			currentTween = tween;
			go.StartTween(tween, startMode);
		}
	}
}
