/*
 * Swaps the physic material on the colliders of a list of objects and can put the old ones back.
 * It can also replace this object's direct children with copies of a prefab, and strip
 * ObjectRotator components from the scene. Set records each object and its collider's previous
 * shared material in parallel arrays, and Undo reads them back, so Undo depends on an earlier Set.
 */
using System;
using UnityEngine;

public class PhysicMaterialModifier : MonoBehaviour
{
    public GameObject[] objects;
    public PhysicMaterial materialToSet;
    public GameObject replacementPrefab;
    /// <summary>
    /// Parallel to usedMaterials: usedMaterials[i] holds the shared material usedObjects[i] had
    /// before Set, and stays null for objects that had no collider.
    /// </summary>
    private GameObject[] usedObjects;
    private PhysicMaterial[] usedMaterials;

    public void Set()
    {
        this.usedObjects = new GameObject[this.objects.Length];
        this.usedMaterials = new PhysicMaterial[this.objects.Length];
        int collidersSet = 0;
        for (int i = 0; i < this.objects.Length; i++)
        {
            this.usedObjects[i] = this.objects[i];
            // Objects without a collider are skipped; the log reports their count as the length
            // minus collidersSet, e.g. 10 objects with 7 colliders reports 3.
            if (this.objects[i].collider != null)
            {
                this.usedMaterials[i] = this.objects[i].collider.sharedMaterial;
                this.objects[i].collider.material = this.materialToSet;
                collidersSet++;
            }
        }
        Debug.Log(collidersSet + " physic materials were set to " + this.materialToSet.name + ". (" + (this.objects.Length - collidersSet) + " objects did not have colliders)");
    }

    public void SetToPrefab()
    {
        if (this.replacementPrefab != null)
        {
            // The results include this object's own transform and deeper descendants; only the
            // direct children, the ones removed below, get a copy of the prefab.
            Transform[] transforms = base.GetComponentsInChildren<Transform>();
            // The transforms array is captured before any replacements exist, so the new copies,
            // though also direct children, are not destroyed by the second loop.
            for (int i = 0; i < transforms.Length; i++)
            {
                Transform child = transforms[i];
                if (child.parent != base.transform)
                    continue;
                GameObject replacement = (GameObject)UnityEngine.Object.Instantiate(this.replacementPrefab, child.position, child.rotation);
                replacement.transform.parent = child.parent;
            }
            for (int j = 0; j < transforms.Length; j++)
            {
                // The null test skips any transform that no longer exists by the time this loop
                // reaches it.
                if ((transforms[j] != null) && (transforms[j].parent == base.transform))
                {
                    UnityEngine.Object.DestroyImmediate(transforms[j].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every ObjectRotator component found (the component only, not its GameObject),
    /// logging the owning object's name first.
    /// </summary>
    public void DeleteGUILayers()
    {
        ObjectRotator[] rotators = UnityEngine.Object.FindObjectsOfType(typeof(ObjectRotator)) as ObjectRotator[];
        Debug.Log("found " + rotators.Length + " little shits to delete");
        foreach (ObjectRotator rotator in rotators)
        {
            Debug.Log(rotator.gameObject.name);
            UnityEngine.Object.DestroyImmediate(rotator);
        }
    }

    /// <summary>
    /// usedObjects is only allocated by Set, so this needs Set to have run first; each object that
    /// has a collider gets back the material recorded for its index.
    /// </summary>
    public void Undo()
    {
        if (this.usedObjects.Length > 0)
        {
            for (int i = 0; i < this.usedObjects.Length; i++)
            {
                if (this.usedObjects[i].collider != null)
                {
                    this.usedObjects[i].collider.material = this.usedMaterials[i];
                }
            }
        }
    }
}
