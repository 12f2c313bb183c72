/*
 * Measures elapsed wall-clock time from a start mark held in _ts. Sekundi and Minuta read the time
 * elapsed so far without changing the mark. GetSekundi and GetMinuta return it as text and restart
 * the measurement.
 */
using System;

namespace ZaltaRio.Servis
{
    public class Stoperica
    {

        #region Polja
        private TimeSpan _ts = new TimeSpan(DateTime.Now.Ticks);
        private TimeSpan _ts1 = new TimeSpan(DateTime.Now.Ticks);
        #endregion
        #region Svojstva
        private double _sekundi;
        public double Sekundi
        {
            get
            {
                _ts1 = new TimeSpan(DateTime.Now.Ticks);
                // Elapsed time is the current tick count minus the start mark. An interval of 1.5
                // seconds reads as 1.5 here.
                _sekundi = _ts1.Subtract(_ts).TotalSeconds;
                return _sekundi;
            }
        }
        private double _minuta;
        public double Minuta
        {
            get
            {
                _ts1 = new TimeSpan(DateTime.Now.Ticks);
                _minuta = _ts1.Subtract(_ts).TotalMinutes;
                return _minuta;
            }
        }
        #endregion

        #region Konstruktor
        public Stoperica()
        {
            _ts = new TimeSpan(DateTime.Now.Ticks);
        }
        #endregion

        #region Metode
        public string GetSekundi()
        {

            _ts1 = new TimeSpan(DateTime.Now.Ticks);
            // "n3" gives three decimals using the current culture, such as "1.500". The new start
            // mark is taken after the string is built.
            string vreme = _ts1.Subtract(_ts).TotalSeconds.ToString("n3");
            _ts = new TimeSpan(DateTime.Now.Ticks);
            return vreme;
        }

        public string GetMinuta()
        {
            _ts1 = new TimeSpan(DateTime.Now.Ticks);
            string vreme = _ts1.Subtract(_ts).TotalMinutes.ToString("n3");
            _ts = new TimeSpan(DateTime.Now.Ticks);
            return vreme;
        }
        #endregion
    }
}
