/*
 * Models one metal in the forge as a state machine with two inputs. changeTier sets how fast, and
 * in which direction, the timeToReaction countdown runs, and timeChanged advances it. When the
 * countdown falls below zero, the queued nextState becomes current, and its setActive queues the
 * following state and resets the countdown. Congealed and Melted therefore alternate, with Burnt
 * replacing the congeal target while the tier is at or above burnTier. The nested state classes
 * write straight into the owning Metal's private fields.
 */
using UnityEngine;

public class Metal
{
    private string name;
    private bool burnt = false;
    private int meltTier;
    private int burnTier;
    /// <summary>
    /// These durations are in minutes, matching the per-minute conversion in timeChanged.
    /// </summary>
    private int timeToMelt;
    private int timeToBurn;
    private int timeToCongeal;

    private abstract class MetalState
    {

        protected Metal metal;
        protected float additionalTime;

        public abstract void tierChanged(int newTier);

        public abstract void setActive();

        public string name(){
            return GetType().Name;
        }

        public MetalState(Metal metal, float additionalTimeToCongeal){
            this.metal = metal;
            this.additionalTime = additionalTimeToCongeal;
        }

        public class Congealed : MetalState{
            public Congealed(Metal metal) : base(metal, 0){
                
            }

            public override void setActive(){
                metal.nextState = new MetalState.Melted(metal);
                metal.timeToReaction = metal.timeToMelt;
                // As in Melted, the modifier stays 0 until the next tierChanged, so the cooling
                // rate that led here does not count the melt down.
                metal.timeModificator = 0;
            }

            public override void tierChanged(int newTier){
                // metal state running so we only check if melted
                int meltTier = metal.meltTier;
                float toAdd = 0;
                // Below meltTier the modifier is negative (meltTier 3 at tier 1 gives −2), so the
                // melt countdown climbs back up. At meltTier it is 1, and it grows by one per
                // extra tier. Reaching meltTier also cuts any climbed-back countdown down to
                // timeToMelt.
                if(newTier >= meltTier){
                    toAdd = 1f;
                    if(metal.timeToReaction>metal.timeToMelt){ // there is no need, but what if it will became true
                        metal.timeToReaction = metal.timeToMelt;
                    }
                }
                metal.timeModificator = (newTier-meltTier)+toAdd;
            }
        }

        public class Melted : MetalState{
            private bool burning = false;
            public Melted(Metal metal, float additionalTimeToCongeal = 0) : base(metal, additionalTimeToCongeal){

            }

            public override void setActive(){
                metal.nextState = new MetalState.Congealed(metal);
                metal.timeToReaction = metal.timeToCongeal;
                metal.timeModificator = 0;
            }

            public override void tierChanged(int newTier){
                int meltTier = metal.meltTier;
                int burnTier = metal.burnTier;
                // Crossing burnTier queues Burnt in place of Congealed. The countdown becomes
                // timeToBurn minus any burn progress kept from an earlier stay at this heat. The
                // minutes the metal was past its congeal point are saved in additionalTime. For
                // example, with timeToCongeal 5, timeToBurn 20 and a countdown of 8 on the first
                // crossing, 3 is saved and the countdown becomes 20.
                if(newTier>=burnTier){
                    if (!burning){
                        burning = true;
                        // toCongeal = -(toMelt - toCongeal)+toBurn
                        float delta = additionalTime;
                        additionalTime = metal.timeToReaction-metal.timeToCongeal; // toMelt
                        metal.nextState = new MetalState.Burnt(metal, additionalTime);
                        metal.timeToReaction = metal.timeToBurn-delta;
                    }
                    metal.timeModificator = (newTier-burnTier)+1;
                } 
                else{
                    // Dropping back below burnTier saves the burn progress and queues Congealed
                    // again. The new countdown is that progress plus timeToCongeal plus the saved
                    // excess. Continuing the example, 6 minutes of burning leave 14, which becomes
                    // 6 + 5 + 3 = 14. A later return to burnTier resumes the burn at 20 − 6.
                    if(burning){
                        burning = false;
                        // toBurn = -delta
                        // toCongeal = toBurn+toCongeal+toMelt
                        float delta = (metal.timeToBurn-metal.timeToReaction);
                        metal.timeToReaction = delta+metal.timeToCongeal+additionalTime; //toBurn+toCongeal+toMelt
                        additionalTime = delta;
                        metal.nextState = new MetalState.Congealed(metal);
                    }
                    // Between meltTier and burnTier this is zero or negative, so heat pushes
                    // congealing further away. Below meltTier the countdown runs; for example,
                    // meltTier 3 at tier 1 gives 2.
                    metal.timeModificator = meltTier-newTier;
                }
            }
        }

        public class Burnt : MetalState.Melted{
            public Burnt(Metal metal, float additionalTimeToCongeal) : base(metal, additionalTimeToCongeal){}

            public override void setActive(){
                base.setActive();
                metal.burnt = true;
            }
            
            /// <summary>
            /// Burnt has no burn threshold of its own, so only the distance to meltTier steers the
            /// countdown toward congealing.
            /// </summary>
            public override void tierChanged(int newTier){
                metal.timeModificator = (metal.meltTier-newTier);
            }
        }
    }

    private MetalState state;
    /// <summary>
    /// Minutes left until nextState takes over, scaled by timeModificator.
    /// </summary>
    private float timeToReaction;
    /// <summary>
    /// A rate multiplier that may be negative, in which case the countdown grows.
    /// </summary>
    private float timeModificator;
    private MetalState nextState;
    
    internal void restart(){
        state = new MetalState.Congealed(this);
        state.setActive();
    }

    public Metal(string name, int meltTier, int timeToMelt,
     int burnTier, int timeToBurn, int timeToCongeal){
        this.name = name;
        this.meltTier = meltTier;
        this.timeToMelt = timeToMelt;
        this.burnTier = burnTier;
        this.timeToBurn = timeToBurn;
        this.timeToCongeal = timeToCongeal;
        state = new MetalState.Congealed(this);
        state.setActive();
    }

    /// <summary>
    /// MemberwiseClone copies every field shallowly.
    /// </summary>
    public Metal DeepCopy(){
        return (Metal)this.MemberwiseClone();
    }

    public void changeTier(int newTier){
        state.tierChanged(newTier);
    }

    public void timeChanged(float deltaTime){
        // The change is deltaTime divided by 60, times the modifier. For example, 120 at modifier
        // 2 removes 4 minutes.
        this.timeToReaction-=deltaTime*timeModificator/60; // in minutes
        // At most one transition happens per call. setActive resets the countdown and sets the
        // modifier to 0, so progress stays frozen until changeTier is called again.
        if(timeToReaction<0){
            state = nextState;
            state.setActive();
        }
    }

    public bool isBurnt(){
        return burnt;
    }

    public string getName(){
        return name;
    }

    public string getState(){
        // Once burnt is set, it takes priority over the current state's name, even after the metal
        // congeals again.
        return burnt?"Burnt":state.name();
    }

}
