using UnityEngine;

public class ClothesChanger : MonoBehaviour
{
    public eAvatar     AvatarToDisplay = eAvatar.Castaway;
    public AvatarData[] Avatars;
    public SkinnedMeshRenderer SkinnedMeshRender;
    public Animator Animator;

    public void Awake()
    {
        Animator = gameObject.GetComponentInChildren<Animator>();
    }

    public void Start()
    {

    }

    //------------------------------------------------------------------
    public void ChangeAvatar(eAvatar avatar)
    {
        AvatarToDisplay = avatar;

        // The avatar enum value is used as an index into Avatars, so the array order has to match
        // the enum order.
        for (int i = 0; i < Avatars.Length; i++)
        {
            if ((int)AvatarToDisplay == i)
            {
                SkinnedMeshRender.sharedMesh = Avatars[i].AvatarObj.GetComponent<SkinnedMeshRenderer>().sharedMesh;

                if (SkinnedMeshRender.material != null)
                {
                    // Reading .material makes a per-renderer copy, which is destroyed here before
                    // it is replaced.
                    Destroy(SkinnedMeshRender.material);
                }

                // A copy of the source renderer's shared material is made here, which this renderer
                // then owns and OnDestroy releases.
                SkinnedMeshRender.material = new Material(Avatars[i].AvatarObj.GetComponent<SkinnedMeshRenderer>().sharedMaterial);
                Animator.SetBool(AnimatorParamIds.MaleId,Avatars[i].Gender == eGender.Male);
                SkinnedMeshRender.material.SetColor("_FlashColor", Color.clear); //needs clearing here because where we get the material from has the material set to WHITE
            }
        }
    }

    //------------------------------------------------------------------
    public void OnDestroy()
    {
        if (SkinnedMeshRender.material != null)
        {
            Destroy(SkinnedMeshRender.material);
        }
    }
}
