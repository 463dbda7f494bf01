using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CoreTests : EngineTest
	{
		public CoreTests()
		{
			PauseManager.UnpauseAll();
			PauseManager.ClearHandlers();
		}

		public override void Dispose()
		{
			PauseManager.UnpauseAll();
			PauseManager.ClearHandlers();
			base.Dispose();
		}

		[Fact]
		public void TimerFiresOnceAfterItsDelayAndWaitsOutAPause()
		{
			int fired = 0, modalFired = 0;
			Timer.CreateTimer(1f, () => fired++);
			Loop.Run(30);
			PauseManager.PauseEntities(PauseManager.EntityMask.AllEntities);
			Timer.CreateModalTimer(0.5f, () => modalFired++);
			Loop.Run(60);
			Assert.Equal(0, fired);
			Assert.Equal(1, modalFired);
			PauseManager.UnpauseAll();
			Loop.Run(25);
			Assert.Equal(0, fired);
			Loop.Run(10);
			Assert.Equal(1, fired);
			Loop.Run(120);
			Assert.Equal(1, fired);
		}

		[Fact]
		public void TimerStandsStillWhileItsSpecialPauseConditionHolds()
		{
			int fired = 0;
			Timer t = Timer.CreateTimer(0.5f, () => fired++);
			t.AddSpecialPauseCondition(() => PauseManager.IsPaused(PauseManager.EntityMask.Enemy));
			PauseManager.PauseEntities(PauseManager.EntityMask.Enemy);
			Loop.Run(60);
			Assert.Equal(0f, t.GetTimer());
			PauseManager.UnpauseAll();
			Loop.Run(40);
			Assert.Equal(1, fired);
		}

		[Fact]
		public void StoppedTimerNeverFires()
		{
			int fired = 0;
			Timer t = Timer.CreateTimer(0.5f, () => fired++);
			Loop.Run(10);
			t.StopTimer();
			Loop.Run(60);
			Assert.Equal(0, fired);
			Assert.True(t == null);
		}

		[Fact]
		public void FullPauseIsTheOnlyPauseThatCoversEverything()
		{
			PauseManager.PauseEntities(PauseManager.EntityMask.BG_CONTENT | PauseManager.EntityMask.Enemies);
			Assert.True(PauseManager.IsPaused(PauseManager.EntityMask.Enemy));
			Assert.False(PauseManager.IsPaused(PauseManager.EntityMask.Player));
			Assert.False(PauseManager.IsPaused(PauseManager.EntityMask.AllEntities));
			Assert.False(PauseManager.IsPaused(PauseManager.EntityMask.Unpausable));
			PauseManager.PauseEntities(PauseManager.EntityMask.AllEntities);
			Assert.True(PauseManager.IsPaused(PauseManager.EntityMask.everything));
			Assert.True(PauseManager.IsPaused(PauseManager.EntityMask.Unpausable));
		}
	}
}
