/*
 * Loads mouse sensitivity and the ambient occlusion and screen-space reflection switches from
 * PlayerPrefs at Start, defaulting to 1 and on when a key is absent. Each Set method keeps the
 * field, its UI control, the post-processing effect and the stored preference in step. The Update
 * methods pass the UI control's value to the matching setter.
 */
using UnityEngine.UI;
using UnityEngine;

public class SettingManager : MonoBehaviour
{
    [SerializeField] Text senstivityText;
    [SerializeField] Slider senstivitySlider;
    float senstivity;
    [SerializeField] Toggle AOToggle;
    [SerializeField] Toggle SSRToggle;
    bool AO = true;
    bool SSR = true;

    public float Senstivity { get { return senstivity; } }

    void Start()
    {
        senstivity = LoadSenstivity();
        SetSenstivity(senstivity);
        AO = LoadAO();
        SetAO(AO);
        SSR = LoadSSR();
        SetSSR(SSR);
    }

    void Update()
    {
        
    }

    public void UpdateSenstivityFromSlider(){
        SetSenstivity(senstivitySlider.value);
    }

    public void SetSenstivity(float value){
        senstivity = value;
        // The "F" format uses the culture's default number of decimals, usually two, so 1.5 shows
        // as 1.50.
        senstivityText.text = string.Format("{0:F}",value);
        senstivitySlider.value = value;
        PlayerPrefs.SetFloat("Senstivity", senstivity);
    }

    float LoadSenstivity(){
        if(!PlayerPrefs.HasKey("Senstivity")){
            PlayerPrefs.SetFloat("Senstivity", 1);
        }
        return PlayerPrefs.GetFloat("Senstivity");
    }

    public void UpdateAOFromToggle(){
        SetAO(AOToggle.isOn);
    }

    public void SetAO(bool b){
        AO = b;
        AOToggle.isOn = b;
        GameManager.Instance.postProcessingProfile.ambientOcclusion.enabled = b;
        PlayerPrefs.SetInt("AO", b == true ? 1 : 0);
    }

    bool LoadAO(){
        if(!PlayerPrefs.HasKey("AO")){
            PlayerPrefs.SetInt("AO", 1);
        }
        // Any stored value other than 1 reads as off.
        if(PlayerPrefs.GetInt("AO") == 1){
            return true;
        }else{
            return false;
        }
    }

    public void UpdateSSRFromToggle(){
        SetSSR(SSRToggle.isOn);
    }

    public void SetSSR(bool b){
        SSR = b;
        SSRToggle.isOn = b;
        GameManager.Instance.postProcessingProfile.screenSpaceReflection.enabled = b;
        PlayerPrefs.SetInt("SSR", b == true ? 1 : 0);
    }

    bool LoadSSR(){
        if(!PlayerPrefs.HasKey("SSR")){
            PlayerPrefs.SetInt("SSR", 1);
        }
        if(PlayerPrefs.GetInt("SSR") == 1){
            return true;
        }else{
            return false;
        }
    }
}
