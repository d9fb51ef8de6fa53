/*
 * Builds six facial-expression widgets at startup and lets callers show either the happy face or
 * one randomly chosen negative face. Awake loads each prefab from the asset-bundle manager when
 * one exists, or from Resources otherwise. It parents each instance under emotionsWrapper and
 * overwrites the matching public field, so inspector assignments to those fields are replaced. All
 * six then share one randomly picked colour, so the tint stays the same whichever expression is
 * shown.
 */
using UnityEngine;

public class FaceExpressionUIController : MonoBehaviour
{
    public FaceExpressionUICreator angry;
    public FaceExpressionUICreator happy;
    public FaceExpressionUICreator sad;
    public FaceExpressionUICreator disgusted;
    public FaceExpressionUICreator fear;
    public FaceExpressionUICreator surprised;

    public Transform emotionsWrapper;

    // Use this for initialization
    void Awake()
    {
        #region Create all emotions

        // Instantiation comes before any colour is read, so happy.colors below belongs to the new
        // instance's component.
        GameObject happyObject = Instantiate(ABManager.GetInstance() != null ? ABManager.GetInstance().GetAsset<GameObject>("prefabs/emotions", "happy") : Resources.Load<GameObject>("AssetBundle/Emotions/Prefabs/happy"), emotionsWrapper);
        happy = happyObject.GetComponent<FaceExpressionUICreator>();

        GameObject angryObject = Instantiate(ABManager.GetInstance() != null ? ABManager.GetInstance().GetAsset<GameObject>("prefabs/emotions", "angry") : Resources.Load<GameObject>("AssetBundle/Emotions/Prefabs/angry"), emotionsWrapper);
        angry = angryObject.GetComponent<FaceExpressionUICreator>();

        GameObject sadObject = Instantiate(ABManager.GetInstance() != null ? ABManager.GetInstance().GetAsset<GameObject>("prefabs/emotions", "sad") : Resources.Load<GameObject>("AssetBundle/Emotions/Prefabs/sad"), emotionsWrapper);
        sad = sadObject.GetComponent<FaceExpressionUICreator>();

        GameObject fearObject = Instantiate(ABManager.GetInstance() != null ? ABManager.GetInstance().GetAsset<GameObject>("prefabs/emotions", "fear") : Resources.Load<GameObject>("AssetBundle/Emotions/Prefabs/fear"), emotionsWrapper);
        fear = fearObject.GetComponent<FaceExpressionUICreator>();

        GameObject disgustedObject = Instantiate(ABManager.GetInstance() != null ? ABManager.GetInstance().GetAsset<GameObject>("prefabs/emotions", "disgusted") : Resources.Load<GameObject>("AssetBundle/Emotions/Prefabs/disgusted"), emotionsWrapper);
        disgusted = disgustedObject.GetComponent<FaceExpressionUICreator>();

        GameObject surprisedObject = Instantiate(ABManager.GetInstance() != null ? ABManager.GetInstance().GetAsset<GameObject>("prefabs/emotions", "surprised") : Resources.Load<GameObject>("AssetBundle/Emotions/Prefabs/surprised"), emotionsWrapper);
        surprised = surprisedObject.GetComponent<FaceExpressionUICreator>();

        #endregion

        // The int overload of Random.Range excludes its upper bound, so any index of happy.colors
        // can be picked. happy.colors must not be empty, because Random.Range(0, 0) returns 0 and
        // indexing an empty array would throw.
        Color[] oneColor = { happy.colors[Random.Range(0,happy.colors.Length)] };

        // All six components get the same one-element array instance, so changing its element
        // through one of them changes it for all of them.
        happy.colors = oneColor;
        angry.colors = oneColor;
        sad.colors = oneColor;
        disgusted.colors = oneColor;
        fear.colors = oneColor;
        surprised.colors = oneColor;
    }

    public void SetABadExpression()
    {
        // Everything is hidden first, so exactly one face is visible after the switch.
        happy.gameObject.SetActive(false);

        angry.gameObject.SetActive(false);
        sad.gameObject.SetActive(false);
        disgusted.gameObject.SetActive(false);
        fear.gameObject.SetActive(false);
        surprised.gameObject.SetActive(false);

        // Returns 0 to 3, so only angry, fear, sad or disgusted can appear. Surprised is hidden
        // above and is not re-enabled here, and happy stays off.
        int randomIndex = Random.Range(0, 4);

        switch (randomIndex)
        {
            case 0:
                angry.gameObject.SetActive(true);
                break;
            case 1:
                fear.gameObject.SetActive(true);
                break;
            case 2:
                sad.gameObject.SetActive(true);
                break;
            case 3:
                disgusted.gameObject.SetActive(true);
                break;
        }
    }

    public void SetAGoodExpression()
    {
        // There is no random choice here: happy is the only face left active.
        happy.gameObject.SetActive(true);

        angry.gameObject.SetActive(false);
        sad.gameObject.SetActive(false);
        disgusted.gameObject.SetActive(false);
        fear.gameObject.SetActive(false);
        surprised.gameObject.SetActive(false);
    }
}
