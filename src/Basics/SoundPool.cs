/*
 * Creates a child container of audio sources that share one clip and plays them in turn, so a
 * sound started while another still plays takes the next source.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.Basics
{
    /// <summary>
    /// A ring of audio sources playing one clip, so a new sound does not cut off the last one.
    /// </summary>
    public class SoundPool : MonoBehaviour
    {
        private List<AudioSource> sources = new List<AudioSource>();
        private int nextSource = 0;

        public void CreatePool(string name, AudioClip clip, int size)
        {
            GameObject container = new GameObject(name + "_SoundPool");
            container.transform.parent = this.transform;
            container.transform.localPosition = Vector3.zero;
            for (int i = 0; i < size; i++)
            {
                AudioSource source = container.AddComponent<AudioSource>();
                source.clip = clip;
                this.sources.Add(source);
            }
        }

        public void Play(float volume)
        {
            // Before CreatePool, or after CreatePool with a size of 0, there is nothing to play.
            if (this.sources.Count == 0)
            {
                return;
            }
            AudioSource source = this.sources[this.nextSource];
            // Round-robin: with three sources the order is 0, 1, 2, 0. A second CreatePool call
            // appends its sources to the same ring.
            this.nextSource = (this.nextSource + 1) % this.sources.Count;
            BasicFunctions.PlaySound(source, source.clip, volume);
        }
    }
}
