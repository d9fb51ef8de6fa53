/*
 * Holds data for an ecosystem scene: a configuration with a floor position and sky gradient, and
 * an animal that extends Animal with placement scale, position, rotation and a played flag that
 * starts false.
 */
using UnityEngine;

public class EcosystemConfiguration {
    public EcosystemConfiguration() {
    }
    public float floorPosition;
    public Gradient skyGradient;
}

public class EcosystemAnimal : Animal {
    public EcosystemAnimal(string modelId, string iconId, string i18nId, string acchievementId, Ecosystem ecosystem, Vector3 scale, Vector3 position, Vector3 rotation) : base(modelId, iconId, i18nId, acchievementId, ecosystem) {
        this.scale = scale;
        this.position = position;
        this.rotation = rotation;
        played = false;
    }
    public Vector3 scale;
    public Vector3 position;
    public Vector3 rotation;
    public bool played;
}
