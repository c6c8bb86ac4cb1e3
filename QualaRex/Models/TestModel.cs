/*
 * Holds a message and a nullable bool, so "unset" stays distinguishable.
 */
using System;

namespace QualaRex.Models {
    public class TestModel {
        public string TestMessage { get; set; }
        public Boolean? TestBool { get; set; }
    }
}
