/*
 * Builds a WWWForm whose fields also feed a running checksum string: each AddFieldWithChecksum
 * call appends the field name and value in call order, and AddChecksum adds a "checksum" field
 * holding MD5.Get of that string plus the salt constant. The constructor adds language, server,
 * device id and timestamp, plus an update counter when GameManager exists. AddChecksum must come
 * after every checked field, since fields added later are not covered.
 */
using System;
using UnityEngine;

namespace GarvaDex {
    public class NETForm : WWWForm {
        private const string CHECKSUM = "checksum";
        private const string DEVICEID = "DEVICE_ID";
        private const string SOCIAL_ID = "social_id";
        private const string TIMESTAMP = "timestamp";
        private const string UPDATECOUNT = "UPDATE_COUNT";
        private const string UNIQUEID = "UNIQUE_ID";
        private const string MD5SALT = "CHECKSUM_SALT_PLACEHOLDER";
        private const string CLIENTLANGUAGE = "clientLanguage";
        private const string SERVER = "server";

        private string checksum = String.Empty;

        public NETForm() {
            AddFieldWithChecksum(CLIENTLANGUAGE, LocalizeManager.instance.currentLanguage .ToString());
            AddFieldWithChecksum(SERVER, ServerManager.Instance.currentServerId);
            // The device id is URL-escaped before both the checksum and the form receive it.
            AddFieldWithChecksum(DEVICEID, WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier));
            AddFieldWithChecksum(TIMESTAMP, GetTimestamp());
            if (GameManager.Instance) {
                // Building a form increments GameManager's update_count before that count is
                // added.
                GameManager.Instance.update_count++;
                AddFieldWithChecksum(NETForm.UPDATECOUNT, GameManager.Instance.update_count);
            }
        }


        public void AddFieldWithChecksum(string fieldName, string value) {
            checksum += fieldName + value;
            AddField(fieldName, value);
        }
        public void AddFieldWithChecksum(string fieldName, float value) {
            AddFieldWithChecksum(fieldName, value.ToString());
        }
        public void AddFieldWithChecksum(string fieldName, bool value) {
            // Booleans go in as "1" or "0", so the checksum text matches what is sent.
            if (value) AddFieldWithChecksum(fieldName, "1");
            else AddFieldWithChecksum(fieldName, "0");
        }
        public void AddFieldWithChecksum(string fieldName, int value) {
            AddFieldWithChecksum(fieldName, value.ToString());
        }
        public void AddFieldWithChecksum(string fieldName, long value) {
            AddFieldWithChecksum(fieldName, value.ToString());
        }
        public void AddChecksum() {
            AddField(CHECKSUM, MD5.Get(checksum + MD5SALT));
        }

        public string GetTimestamp() {
            // UTC time to the microsecond in year-month-day hour:minute:second form.
            return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.ffffff");
        }
    }
}
