/*
 * Places a jump board 20 units ahead of the boat at ground height. Its collision object is active
 * only below speed 60, so 59 keeps it and 60 drops it.
 */
using UnityEngine;

public class JumpBoardData : MonoBehaviour
{
    private const float COLLISION_HIDE_SPEED = 60f;

    [SerializeField]
    private GameObject collision_obj_;

    public void hide_jump_board()
    {
        gameObject.SetActive(false);
    }

    public void show_jump_board(Vector3 _boat_pos, float _cur_speed)
    {
        gameObject.SetActive(true);
        Vector3 pos = _boat_pos;
        pos.z += 20;
        pos.y = 0;
        transform.localPosition = pos;

        // 속도에 따라 충돌체 비활성
        if (COLLISION_HIDE_SPEED > _cur_speed)
            collision_obj_.SetActive(true);
        else
            collision_obj_.SetActive(false);
    }

    public void on_reset_boat_postion(float _road_dist)
    {
        Vector3 pos = transform.localPosition;
        // Moves the board back by the given distance so it keeps its place when the world is
        // shifted back by that much.
        pos.z -= _road_dist;
        transform.localPosition = pos;
    }

    public bool active_self { get { return gameObject.activeSelf; } }
}
