/*
 * Provides name-keyed tables and lookups for the 14-limb stickman skeleton, plus saving and
 * replaying poses. Limbs on animation, physics and plain skeleton objects are matched only through
 * GetLimbName strings, so every table and search depends on those strings being the names in
 * skeletonLimbs. The lookup helpers scan linearly and return null when no limb has the name.
 * Callers such as ApplyMotionInfo and ApplyPose use that result directly.
 * StickmanSkeletonPoseHolder stores each limb's location measured against spine0 and writes it
 * back through PhysicsUtils.
 */
using System.Collections.Generic;
using UnityEngine;

public static class StickmanSkeletonUtils
{
    /// <summary>
    /// A limb's position in this array is the ID returned by GetSkeletonLimbID, and
    /// GetConnectedLimbs pairs limbs in this order.
    /// </summary>
    public static string[] skeletonLimbs = new string[]
    {
              "head",         //0
              "spine0",       //1   
              "spine1",       //2
              "spine2",       //3
              "rarm1",        //4
              "rarm2",        //5
              "larm1",        //6
              "larm2",        //7
              "rleg1",        //8   
              "rleg2",        //9 
              "rleg3",        //10  
              "lleg1",        //11  
              "lleg2",        //12  
              "lleg3"         //13  
    };

    /// <summary>
    /// Integer weight per limb: spine1 has the largest (100), and rleg3 and lleg3 the smallest
    /// (10).
    /// </summary>
    public static Dictionary<string, int> limbsWeaponIKPriority = new Dictionary<string, int>
    {
        { "head", 50},
        { "spine0", 90},
        { "spine1", 100},
        { "spine2", 90},
        { "rarm1", 60},
        { "rarm2", 20},
        { "larm1", 60},
        { "larm2", 20},
        { "rleg1", 70},
        { "rleg2", 50},
        { "rleg3", 10},
        { "lleg1", 70},
        { "lleg2", 50},
        { "lleg3", 10}
    };

    /// <summary>
    /// Per-limb values with spine0 at 0: right-side limbs are positive and left-side limbs
    /// negative, and values grow in size further along each chain.
    /// </summary>
    public static Dictionary<string, int> limbsOrderLayers = new Dictionary<string, int>
    {
                { "head", 45},
                { "spine0", 0},
                { "spine1", 15},
                { "spine2", 30},
                { "rarm1", 60},
                { "rarm2", 75},
                { "larm1", -30},
                { "larm2", -45},
                { "rleg1", 15},
                { "rleg2", 30},
                { "rleg3", 45},
                { "lleg1", -15},
                { "lleg2", -30},
                { "lleg3", -45}
    };

    /// <summary>
    /// The head has the highest damage modifier (2.5) and rleg3 and lleg3 the lowest (0.35); left
    /// and right limbs share the same numbers.
    /// </summary>
    public static Dictionary<string, StickmanPhysicsLimbInfo> physicsLimbsInfo = new Dictionary<string, StickmanPhysicsLimbInfo>
    {
        { "head", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 2.5f,
            defaultLimbMass = 0.694f
        } },

        { "spine0", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 1,
            defaultLimbMass = 1.1174f
        } },

        { "spine1", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 1,
            defaultLimbMass = 1.6327f
        } },

        { "spine2", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 1,
            defaultLimbMass = 1.5956f
        } },

        { "rarm1", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 0.8f,
            defaultLimbMass = 0.2707f
        } },

        { "rarm2", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 0.6f,
            defaultLimbMass = 0.190f
        } },

        { "larm1", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 0.8f,
            defaultLimbMass = 0.2707f
        } },

        { "larm2", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 0.6f,
            defaultLimbMass = 0.190f
        } },

        { "rleg1", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 1f,
            defaultLimbMass = 1.4165f
        } },

        { "rleg2", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 0.7f,
            defaultLimbMass = 0.433f
        } },

        { "rleg3", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 0.35f,
            defaultLimbMass = 0.70f
        } },

        { "lleg1", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 1,
            defaultLimbMass = 1.4165f
        } },

        { "lleg2", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 0.7f,
            defaultLimbMass = 0.433f
        } },

        { "lleg3", new StickmanPhysicsLimbInfo
        {
            collisionDamageModificator = 0.35f,
            defaultLimbMass = 0.70f
        } }
    };

    /// <summary>
    /// Holds the same modifiers as physicsLimbsInfo, keyed the same way; the two are separate
    /// tables, so changing one leaves the other as it was.
    /// </summary>
    public static Dictionary<string, float> collisionDamageModificators = new Dictionary<string, float>
    {
                { "head", 2.5f},
                { "spine0", 1},
                { "spine1", 1},
                { "spine2", 1},
                { "rarm1", 0.8f},
                { "rarm2", 0.6f},
                { "larm1", 0.8f},
                { "larm2", 0.6f},
                { "rleg1", 1f},
                { "rleg2", 0.7f},
                { "rleg3", 0.35f},
                { "lleg1", 1},
                { "lleg2", 0.7f},
                { "lleg3", 0.35f},
            };

    /// <summary>
    /// Every name in info must match a limb of the controller, or the null from GetPhysicsLimb
    /// throws; each limb is searched for twice, once per velocity.
    /// </summary>
    public static void ApplyMotionInfo(StickmanLimbPhysicsMotionInfo[] info, StickmanPhysicsController controller)
    {
        for (int i = 0; i < info.Length; i++)
        {
            GetPhysicsLimb(controller.physicsLimbs, info[i].limbName).rb.angularVelocity = info[i].angularVelocity;
            GetPhysicsLimb(controller.physicsLimbs, info[i].limbName).rb.velocity = info[i].velocity;
        }
    }

    /// <summary>
    /// Takes one entry per physics limb in the controller's order, keyed by name, in the form
    /// ApplyMotionInfo reads back.
    /// </summary>
    public static StickmanLimbPhysicsMotionInfo[] GetPhysicsLimbsMotionInfo(StickmanPhysicsController controller)
    {
        List<StickmanLimbPhysicsMotionInfo> infos = new List<StickmanLimbPhysicsMotionInfo>();
        for (int i = 0; i < controller.physicsLimbs.Length; i++)
        {
            infos.Add(new StickmanLimbPhysicsMotionInfo
            {
                limbName = controller.physicsLimbs[i].GetLimbName(),
                angularVelocity = controller.physicsLimbs[i].rb.angularVelocity,
                velocity = controller.physicsLimbs[i].rb.velocity
            });
        }
        return infos.ToArray();
    }

    public static Dictionary<StickmanSkeletonLimb, StickmanSkeletonLimb> GetConnectedLimbs(StickmanSkeletonLimb[] firstLimbs, StickmanSkeletonLimb[] secondLimbs)
    {
        Dictionary<StickmanSkeletonLimb, StickmanSkeletonLimb> limbsDictionary = new Dictionary<StickmanSkeletonLimb, StickmanSkeletonLimb>();
        // Walks the fixed name list rather than the arrays, so both arrays should hold all 14
        // names; a name missing from firstLimbs yields a null key and Dictionary.Add throws, as it
        // does for a repeated limb object.
        for (int i = 0; i < skeletonLimbs.Length; i++)
        {
            limbsDictionary.Add(GetSkeletonLimb(firstLimbs, skeletonLimbs[i]), GetSkeletonLimb(secondLimbs, skeletonLimbs[i]));
        }
        return limbsDictionary;
    }

    public static Dictionary<StickmanAnimationLimb, StickmanPhysicsLimb> GetConnectedSpecializedLimbs(StickmanAnimationController animationController, StickmanPhysicsController physicsController)
    {
        Dictionary<StickmanAnimationLimb, StickmanPhysicsLimb> limbsDictionary = new Dictionary<StickmanAnimationLimb, StickmanPhysicsLimb>();
        // Keys follow the animation limbs; an animation limb with no physics limb of the same name
        // maps to null.
        for (int i = 0; i < animationController.animationLimbs.Length; i++)
        {
            var limbName = animationController.animationLimbs[i].GetLimbName();
            limbsDictionary.Add(GetSkeletonAnimationLimb(animationController, limbName), GetSkeletonPhysicsLimb(physicsController, limbName));
        }
        return limbsDictionary;
    }

    public static StickmanPhysicsLimb GetSkeletonPhysicsLimb(StickmanPhysicsController physicsController, string name)
    {
        for (int i = 0; i < physicsController.physicsLimbs.Length; i++)
        {
            if (physicsController.physicsLimbs[i].GetLimbName() == name) return physicsController.physicsLimbs[i];
        }
        return null;
    }

    /// <summary>
    /// Returns the first limb whose name matches, or null; it is the same search as
    /// GetSkeletonPhysicsLimb but over a bare array.
    /// </summary>
    public static StickmanPhysicsLimb GetPhysicsLimb(StickmanPhysicsLimb[] physicsLimbs, string name)
    {
        for (int i = 0; i < physicsLimbs.Length; i++)
        {
            if (physicsLimbs[i].GetLimbName() == name) return physicsLimbs[i];
        }
        return null;
    }


    public static StickmanAnimationLimb GetSkeletonAnimationLimb(StickmanAnimationController animationController, string name)
    {
        for (int i = 0; i < animationController.animationLimbs.Length; i++)
        {
            if (animationController.animationLimbs[i].GetLimbName() == name) return animationController.animationLimbs[i];
        }
        return null;
    }


    #region SkeletonLimbs
    /// <summary>
    /// The parameter shadows the static name array, so this search runs over the limb objects
    /// passed in.
    /// </summary>
    public static StickmanSkeletonLimb GetSkeletonLimb(StickmanSkeletonLimb[] skeletonLimbs, string name)
    {
        for (int i = 0; i < skeletonLimbs.Length; i++)
        {
            if (skeletonLimbs[i].GetLimbName() == name) return skeletonLimbs[i];
        }
        return null;
    }
    #endregion


    #region Misc
    /// <summary>
    /// For example, "rarm1" gives 4 and an unknown name gives -1.
    /// </summary>
    public static int GetSkeletonLimbID(string name)
    {
        for (int i = 0; i < skeletonLimbs.Length; i++)
        {
            if (name == skeletonLimbs[i]) return i;
        }
        return -1;
    }
    #endregion

    public static StickmanPoseConvertionInfo GetConvertionInfo(StickmanPoseConvertionInfoGroup spcig, string limbName)
    {
        for (int i = 0; i < spcig.convertionInfos.Count; i++)
        {
            if (spcig.convertionInfos[i].limbName == limbName) return spcig.convertionInfos[i];
        }
        // No match yields a marker entry named "NULL" with infinite position and identity rotation
        // instead of null, so callers must check the name or position.
        return new StickmanPoseConvertionInfo
        {
            limbName = "NULL",
            relativePosition = Vector3.one * Mathf.Infinity,
            relativeRotation = Quaternion.identity
        };
    }

}


/// <summary>
/// Plain per-limb constants, read from the physicsLimbsInfo table.
/// </summary>
public class StickmanPhysicsLimbInfo
{
    public float collisionDamageModificator;

    public float defaultLimbMass;
}

[System.Serializable]
public class StickmanSkeletonPoseHolder
{
    public List<StickmanSkeletonPose> poses;

    /// <summary>
    /// Only the first pose with this name is applied; a null list or an unknown name does nothing.
    /// </summary>
    public void ApplyPose(string poseName, IStickmanSkeletonHolder skeletonHolder)
    {
        if (poses != null) for (int i = 0; i < poses.Count; i++)
            {
                if (poses[i].poseName == poseName)
                {
                    ApplyPose(poses[i], skeletonHolder);
                    break;
                }
            }
    }

    public void ApplyPose(StickmanSkeletonPose pose, IStickmanSkeletonHolder skeletonHolder)
    {
        StickmanSkeletonLimb[] skeletonLimbs = skeletonHolder.GetSkeletonLimbs();

        for (int i = 0; i < pose.limbsLocations.Count; i++)
        {
            // Each stored location is applied relative to the current spine0 transform, so the
            // skeleton must have spine0 and every limb named in the pose.
            PhysicsUtils.ApplyLimbLocationRelative(StickmanSkeletonUtils.GetSkeletonLimb(skeletonLimbs, "spine0").GetLimbTransform(), StickmanSkeletonUtils.GetSkeletonLimb(skeletonLimbs, pose.limbsLocations[i].limbName).GetLimbTransform(), pose.limbsLocations[i].limbLocation);
        }
    }

    public void SavePose(string poseName, IStickmanSkeletonHolder skeletonHolder)
    {
        StickmanSkeletonPose pose = null;

        bool poseExists = false;
        if (poses != null)
        {
            for (int i = 0; i < poses.Count; i++)
            {
                if (poses[i].poseName == poseName)
                {
                    pose = poses[i];
                    poseExists = true;
                    break;
                }
            }
        }

        // An existing pose of the same name is overwritten; otherwise a new one is appended and
        // fetched back by name.
        if (!poseExists)
        {
            if (poses == null) poses = new List<StickmanSkeletonPose>();
            poses.Add(new StickmanSkeletonPose { poseName = poseName });
            pose = GetPose(poseName);
        }

        // The location list is rebuilt from scratch, so limbs missing from the current skeleton
        // drop out of the pose.
        pose.limbsLocations = new List<StickmanSkeletonLimbLocationHolder>();
        StickmanSkeletonLimb[] skeletonLimbs = skeletonHolder.GetSkeletonLimbs();

        for (int i = 0; i < skeletonLimbs.Length; i++)
        {
            // Each limb, spine0 included, is measured against spine0, the same reference ApplyPose
            // uses when replaying.
            pose.limbsLocations.Add(new StickmanSkeletonLimbLocationHolder()
            {
                limbName = skeletonLimbs[i].GetLimbName(),
                limbLocation = PhysicsUtils.GetLimbLocationRelative(StickmanSkeletonUtils.GetSkeletonLimb(skeletonLimbs, "spine0").GetLimbTransform(), skeletonLimbs[i].GetLimbTransform())
            });
        }
    }

    /// <summary>
    /// Returns the first pose with the name, or null when there is none or the list is null.
    /// </summary>
    public StickmanSkeletonPose GetPose(string poseName)
    {
        if (poses != null) for (int i = 0; i < poses.Count; i++)
            {
                if (poses[i].poseName == poseName)
                {
                    return poses[i];
                }
            }
        return null;
    }
}

[System.Serializable]
public class StickmanSkeletonPose
{
    public string poseName;
    public List<StickmanSkeletonLimbLocationHolder> limbsLocations;

}

[System.Serializable]
public class StickmanSkeletonLimbLocationHolder
{
    public string limbName;
    public StickmanSkeletonLimbLocation limbLocation;
}

/// <summary>
/// Position and rotation as produced by PhysicsUtils.GetLimbLocationRelative and passed to
/// ApplyLimbLocationRelative.
/// </summary>
[System.Serializable]
public class StickmanSkeletonLimbLocation
{
    public Vector3 position;
    public Quaternion rotation;
}

[System.Serializable]
public class SPAClip
{
    public string motionAnimationName;
    /// <summary>
    /// New instances start with "default".
    /// </summary>
    public string hingeJointAnimationName = "default";
}
