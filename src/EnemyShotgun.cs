/*
 * Fires a fan of raycast pellets for an enemy and draws one shrinking trail per pellet. Shoot sets
 * the cooldown state and shot time itself, then checks the same aim-angle and range gates as
 * EnemyWeapon. If both pass, it applies one recoil push, casts every pellet, and collects a start
 * and end point for each. animateBulletLine turns those points into line animations. The shared
 * bulletLineCoroutine field allows only one trail animation at a time, so a shot fired while one
 * is running still applies its hits but draws nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyShotgun : EnemyWeapon
{
    /// <summary>
    /// One renderer per pellet; animateBulletLine indexes this array by pellet number, so it needs
    /// at least bulletsCount entries.
    /// </summary>
    public LineRenderer[] lineRenderes;
    public float shotSpreadAngle = 15;
    public int bulletsCount = 4;

    public override bool ShootInput()
    {
        return base.ShootInput();
    }

    public override void Shoot()
    {
        // The state and shot time are set before the aim and range gates, so they are recorded
        // even when no pellet is fired.
        weaponState = WeaponState.cooldown;
        lastShotTime = Time.time;

        if (Vector3.Angle(shootPoint.right, weaponIK.GetTargetDirection()) <= minShotAngleThreshold)
        {
            if ((shootPoint.position - weaponIK.currentIKTarget.target.position).sqrMagnitude <= maxShootRadius * maxShootRadius)
            {
                Vector3[] starts = new Vector3[bulletsCount];
                Vector3[] ends = new Vector3[bulletsCount];

                rb.AddForce(-shootPoint.right * recoilForce);
                for (int i = 0; i < bulletsCount; i++)
                {
                    // Pellet angles are spread evenly across the whole spread, with both edges
                    // included; with 15 degrees and 4 pellets, i/3 runs 0, 1/3, 2/3, 1 and gives
                    // -7.5, -2.5, 2.5 and 7.5 degrees.
                    var angle = Mathf.Lerp(-shotSpreadAngle * 0.5f, shotSpreadAngle * 0.5f, (float)i / (bulletsCount - 1));
                    // Rotating about Z keeps every pellet in the XY plane, fanned around the
                    // barrel's right direction.
                    var direction = Quaternion.Euler(0, 0, angle) * shootPoint.right;

                    RaycastHit hit;
                    if (Physics.Raycast(shootPoint.position, direction, out hit, maxShootRadius, shootLayerMask))
                    {
                        GameObject hittenObject = hit.collider.gameObject;
                        if (hittenObject.GetComponent<Rigidbody>())
                        {
                            hittenObject.GetComponent<Rigidbody>().AddForceAtPosition(direction * shotForce, hit.point);
                        }
                        if (hittenObject.GetComponent<IDamageable>() != null)
                        {
                            hittenObject.GetComponent<IDamageable>().GetBulletDamage(new BulletDamageArgs() { bulletDirection = direction, damage = shotForce, hitInfo = hit });
                        }
                        // A hit ends the trail at the hit point; a miss below ends it at full
                        // range, so every pellet gets a line.
                        starts[i] = shootPoint.position;
                        ends[i] = hit.point;
                    }
                    else
                    {
                        starts[i] = shootPoint.position;
                        ends[i] = shootPoint.position + direction * maxShootRadius;
                    }
                }

                if (bulletLineCoroutine == null) bulletLineCoroutine = StartCoroutine(animateBulletLine(starts, ends));
            }
        }
    }

    IEnumerator animateBulletLine(Vector3[] origins, Vector3[] hitPoints)
    {
        var bCount = origins.Length;
        for (int i = 0; i < bCount; i++)
        {
            lineRenderes[i].gameObject.SetActive(true);
        }
        float startDelay = 0.2f;
        float[] totalAnimationsTime = new float[bCount];
        for (int i = 0; i < bCount; i++)
        {
            totalAnimationsTime[i] = fireRate * shotTrailTime * (origins[i] - hitPoints[i]).magnitude;
            lineRenderes[i].SetPosition(0, origins[i]);
            lineRenderes[i].SetPosition(1, hitPoints[i]);
        }

        // Timing follows only the middle pellet (index 2 of 4). The wait covers the first 20
        // percent of its time, and the loop below spends the other 80 percent moving every trail's
        // start toward its end, so all trails vanish together.
        yield return new WaitForSeconds(totalAnimationsTime[bCount / 2] * startDelay);

        float t = startDelay;
        while (t < 1f)
        {
            for (int i = 0; i < bCount; i++) lineRenderes[i].SetPosition(0, Vector3.Lerp(origins[i], hitPoints[i], ((t - startDelay) / (1f - startDelay))));

            t += (Time.deltaTime / totalAnimationsTime[bCount / 2]);
            yield return null;
        }

        for (int i = 0; i < bCount; i++)
        {
            lineRenderes[i].gameObject.SetActive(false);
        }
        bulletLineCoroutine = null;
    }

}
