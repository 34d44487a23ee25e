/*
 * Contract for storing and reading string values by key, plus a check for pending cloud updates.
 */
using UnityEngine;

public interface CloudInterface {
    void setCloudValue(string key,string value);
    string cloudValue(string key);
    bool hasCloudUpdates();
}
