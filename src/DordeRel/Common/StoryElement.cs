using System;
using System.Collections.Generic;

namespace DordeRel.Common
{
    /// <summary>
    /// What a story event gives to the story manager.
    /// </summary>
    public enum StoryRewardType
    {
        Kill, Gameover, EndLevel, OpenDoor, Points
    }

    /// <summary>
    /// One reward of a story event: its type and an amount (or index).
    /// </summary>
    public class StoryReward
    {
        public StoryRewardType RewardType;
        public int AmountOrIndex;

        public StoryReward(StoryRewardType rewardType, int amountOrIndex)
        {
            RewardType = rewardType;
            AmountOrIndex = amountOrIndex;
        }
    }

    /// <summary>
    /// Something that happens in the story, such as a kill or the end of a level.
    /// </summary>
    public interface IStoryElement
    {
        /// <summary>
        /// The rewards the event gives.
        /// </summary>
        IEnumerable<StoryReward> Rewards { get; }
    }

    /// <summary>
    /// A story event made of a list of rewards.
    /// </summary>
    public class StoryElement : IStoryElement
    {
        private readonly List<StoryReward> rewards;

        public StoryElement(List<StoryReward> rewards)
        {
            this.rewards = rewards;
        }

        public StoryElement(StoryReward reward)
        {
            rewards = new List<StoryReward> { reward };
        }

        /// <summary>
        /// The rewards the event gives.
        /// </summary>
        public IEnumerable<StoryReward> Rewards
        {
            get { return rewards; }
        }
    }

    /// <summary>
    /// Carries a story element to the story manager; the element may be null.
    /// </summary>
    public class StoryEventArgs : EventArgs
    {
        public StoryEventArgs(IStoryElement storyElement)
        {
            StoryElement = storyElement;
        }

        /// <summary>
        /// The story element of the event, or null.
        /// </summary>
        public IStoryElement StoryElement { get; private set; }
    }

    public delegate void StoryEventHandler(object sender, StoryEventArgs e);
}
