/*
 * Relays animation events: tells the boat its input animation ended, and plays the box drop sound
 * on the camera.
 */
using UnityEngine;

public class AniEventReceiver : MonoBehaviour 
{
	[HideInInspector]
    public BoatController boat_;

    public void on_ani_end() 
    {
		if (null != boat_) {
            boat_.on_input_animation_end();
        }
	}

    //레벨엪 보트 통과시 검은색 박스가 카메라에 부딫히는 이벤트
    public void on_level_up_box_bounce(int _count) 
    {
        // Volume is 0.6 divided by the count, so a count of 3 plays at 0.2.
        SoundManager.s_Inst.PlayEffectAttach(ObjectMgr.inst_.cam_script_.transform, "Sound/Drop_box", false, 0.6f / _count);
    }
}
