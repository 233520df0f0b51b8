/*
 * Keeps a grid of particle cells around the camera for weather. Start builds it at the camera
 * centre plus startOffset, with cells hidden and silent. While weatherScale is above zero, Update
 * re-centres or shifts the grid to follow the padded camera bounds and drives each cell's
 * emission. When it drops to zero, Update cuts emission and DisableCells hides the cells one
 * particle lifetime later.
 */
using System;
using System.Collections;
using UnityEngine;

public class WeatherGrid : MonoBehaviour
{
    public enum State
    {
        Active,
        Stopping,
        Stopped
    }

    /// <summary>
    /// Stopping covers the gap between cutting emission and hiding cells, which lets weather that
    /// returns cancel the pending hide.
    /// </summary>
    public State state;
    //multiplier of main emission rate
    [Range(0, 1)]
    public float weatherScale;
    //particle emission rate
    public float emissionRate;
    //grid of objects to play particles at
    public PrefabGrid weatherGrid;
    //bounds to fit the grid around - padded by cameraPadding
    public Vector2 cameraPadding;
    public Vector2 startOffset;
    //disable particles when out of bounds
    public bool disableHidden;

    /// <summary>
    /// Set in Start from the last cell's first particle system; it is the delay before cells are
    /// hidden.
    /// </summary>
    float particleLifetime;

    //bounds debugging
    public bool visualiseBounds;
    public Color debugColor;
    public Color debugColor2;

    public void Stop()
    {
        for (int i = 0; i < weatherGrid.Length; i++)
        {
            weatherGrid[i].particleSystem.Stop();
        }
    }

    public void Clear()
    {
        for (int i = 0; i < weatherGrid.Length; i++)
        {
            weatherGrid[i].particleSystem.Clear();
        }
    }

    public void Play()
    {
        for (int i = 0; i < weatherGrid.Length; i++)
        {
            weatherGrid[i].particleSystem.Play();
        }
    }

    public void ClearAndPrewarm()
    {
        StartCoroutine("ClearAndPrewarmIE");
    }

    public IEnumerator ClearAndPrewarmIE()
    {
        Stop();
        Clear();

        yield return null;

        if (weatherScale > 0)
        {
            Play();

            yield return null;

            for (int i = 0; i < weatherGrid.Length; i++)
            {
                // Simulating forward by the start lifetime fills each cell as if it had been
                // emitting for a full particle lifetime.
                weatherGrid[i].particleSystem.Simulate(weatherGrid[i].particleSystem.startLifetime);
            }

            yield return null;

            // Simulate leaves the system paused, so Play resumes normal playback.
            Play();
        }
    }

    void Start()
    {
        //create grid of prefabs
        weatherGrid.CreateCells(Singleton<CameraScript>.Instance.cameraBounds.center + (Vector3)startOffset, transform, false);

        //gets the particle system of each child object
        for (int i = 0; i < weatherGrid.Length; i++)
        {
            // Includes inactive children; only the first system found per cell is driven.
            ParticleSystem[] cellSystems = weatherGrid[i].obj.GetComponentsInChildren<ParticleSystem>(true);

            weatherGrid[i].particleSystem = cellSystems[0];
            particleLifetime = cellSystems[0].startLifetime;

            //disable all cells
            weatherGrid[i].obj.SetActive(false);
            weatherGrid[i].particleSystem.SetEmissionRate(0);
        }
    }

    void Update()
    {
        if (weatherGrid == null || weatherGrid.rows == null || weatherGrid.rows.Length <= 0)
        {
            return;
        }

        if (weatherScale > 0)
        {
            //this is to avoid particles cutting out at the beginning of rain if weather fades out too quickly
            if (state == State.Stopping)
            {
                // Weather returning during Stopping cancels the pending DisableCells, so cells
                // still fading are not hidden mid-rain.
                CancelInvoke("DisableCells");
            }

            state = State.Active;

            Bounds bounds = Singleton<CameraScript>.Instance.cameraBounds;
            //padding
            bounds.extents += (Vector3)cameraPadding;

            //if grid is not in padded camera bounds then reposition it
            if (!bounds.Intersects(weatherGrid.gridBounds))
            {
                // A grid entirely outside the padded bounds is re-centred in one step rather than
                // shifted.
                weatherGrid.RepositionGrid(bounds.center + (Vector3)startOffset);
            }
            else 
            {
                //check boundaries
                if (bounds.max.x >= weatherGrid.gridBounds.max.x)
                {
                    // At most one shift happens per frame, checked in the order right, up, left,
                    // down, so a camera crossing two edges is handled over successive frames.
                    weatherGrid.MoveRight();
                }
                else if (bounds.max.y >= weatherGrid.gridBounds.max.y)
                {
                    weatherGrid.MoveUp();
                }
                else if (bounds.min.x <= weatherGrid.gridBounds.min.x)
                {
                    weatherGrid.MoveLeft();
                }
                else if (bounds.min.y <= weatherGrid.gridBounds.min.y)
                {
                    weatherGrid.MoveDown();
                }
            }

            for (int i = 0; i < weatherGrid.Length; i++)
            {
                // Emission scales linearly: emissionRate 100 with weatherScale 0.25 gives 25 on
                // every cell.
                weatherGrid[i].particleSystem.SetEmissionRate(emissionRate * weatherScale);

                //check if cell is in bounds and is active
                if (disableHidden)
                {
                    // With disableHidden, cells outside the padded bounds are switched off each
                    // frame and back on when they re-enter.
                    weatherGrid[i].obj.SetActive(weatherGrid[i].cellBounds.Intersects(bounds));
                }
                else if (!weatherGrid[i].obj.activeSelf)
                {
                    weatherGrid[i].obj.SetActive(true);
                }
            }
        }
        else if (state == State.Active)
        {
            // Reached only on the first frame weatherScale is zero after being Active, so emission
            // is cut and the hide scheduled once.
            state = State.Stopping;

            for (int i = 0; i < weatherGrid.Length; i++)
            {
                weatherGrid[i].particleSystem.SetEmissionRate(0);
            }

            Invoke("DisableCells", particleLifetime);
        }

    }

    void DisableCells()
    {
        // A call left over after the weather resumed finds the state no longer Stopping and does
        // nothing.
        if (state != State.Stopping)
        {
            return;
        }

        state = State.Stopped;

        for (int i = 0; i < weatherGrid.Length; i++)
        {
            weatherGrid[i].obj.SetActive(false);
        }
    }
}
